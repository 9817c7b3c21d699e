/*
 * Holds a pointer to a native effect smart pointer. Dispose(true) calls DestroyHandle, while the
 * false path calls FinalizeHandle.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using mipl;

namespace CyraTo
{
	public sealed partial class EffectHandle : IDisposable
	{
		private unsafe std.EffectPtr* pPtr;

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
		public unsafe Effect* op_MemberSelection()
		{
			// Reads the first eight bytes at pPtr as the Effect address.
			return (Effect*)(*(long*)pPtr);
		}

		public unsafe std.EffectPtr* GetNativePointer()
		{
			return pPtr;
		}
	}
}
