namespace CyraTo
{
	public sealed partial class CloneControllerHandle
	{
		/// <summary>
		/// Takes over the native object: the new shared pointer becomes its owner.
		/// </summary>
		internal unsafe CloneControllerHandle(global::mipl.CloneAndStampController* native)
		{
			pPtr = (global::std.CloneAndStampControllerPtr*)MiplNative.CreateHolder(native);
		}

		/// <summary>
		/// A handle nobody disposed releases its shared pointer when it is collected.
		/// </summary>
		~CloneControllerHandle()
		{
			Dispose(false);
		}

		/// <summary>
		/// Releases the shared pointer and with it the mipl::CloneAndStampController; a second call does nothing.
		/// </summary>
		private unsafe void DestroyHandle()
		{
			MiplNative.ReleaseHolder(pPtr);
			pPtr = null;
		}

		/// <summary>
		/// The finalizer's path releases the same way as Dispose.
		/// </summary>
		private void FinalizeHandle()
		{
			DestroyHandle();
		}

		/// <summary>
		/// Makes the shared pointer own native instead, releasing what it held (null empties it).
		/// </summary>
		public unsafe void op_Assign(global::mipl.CloneAndStampController* native)
		{
			MiplNative.ResetHolder(pPtr, native);
		}
	}
}
