/*
 * Holds a pointer to a native adjustment-layer smart pointer and exposes the layer it points at.
 * Disposal goes to DestroyHandle or FinalizeHandle.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using mipl;

namespace CyraTo
{
	public sealed partial class AdjustmentLayerHandle : IDisposable
	{
		private unsafe std.AdjustmentLayerPtr* pPtr;

		[SpecialName]
		public unsafe AdjustmentLayer* op_MemberSelection()
		{
			// Treats the first eight bytes at pPtr as the AdjustmentLayer address.
			return (AdjustmentLayer*)(*(long*)pPtr);
		}

		public unsafe std.AdjustmentLayerPtr* GetNativePointer()
		{
			return pPtr;
		}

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
	}
}
