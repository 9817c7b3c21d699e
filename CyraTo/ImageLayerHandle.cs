/*
 * Wraps a pointer to a native image-layer smart pointer and exposes both the layer and the raw
 * pointer. Explicit Dispose routes to DestroyHandle and suppresses finalization.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using mipl;

namespace CyraTo
{
	public sealed partial class ImageLayerHandle : IDisposable
	{
		private unsafe std.ImageLayerPtr* pPtr;

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (!disposing)
			{
				FinalizeHandle();
			}
			else
			{
				DestroyHandle();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		[SpecialName]
		public unsafe ImageLayer* op_MemberSelection()
		{
			// The first eight bytes at pPtr hold the ImageLayer address.
			return (ImageLayer*)(*(long*)pPtr);
		}

		public unsafe std.ImageLayerPtr* GetNativePointer()
		{
			return pPtr;
		}
	}
}
