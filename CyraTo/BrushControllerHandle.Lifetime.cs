namespace CyraTo
{
	public sealed partial class BrushControllerHandle
	{
		/// <summary>
		/// Takes over the native object: the new shared pointer becomes its owner.
		/// </summary>
		internal unsafe BrushControllerHandle(global::mipl.BrushController* native)
		{
			pPtr = (global::std.BrushControllerPtr*)MiplNative.CreateHolder(native);
		}

		/// <summary>
		/// A handle nobody disposed releases its shared pointer when it is collected.
		/// </summary>
		~BrushControllerHandle()
		{
			Dispose(false);
		}

		/// <summary>
		/// Releases the shared pointer and with it the mipl::BrushController; a second call does nothing.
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
		public unsafe void op_Assign(global::mipl.BrushController* native)
		{
			MiplNative.ResetHolder(pPtr, native);
		}
	}
}
