namespace CyraTo
{
	public sealed partial class ImageHandle
	{
		/// <summary>
		/// Takes over the native object: the new shared pointer becomes its owner.
		/// </summary>
		internal unsafe ImageHandle(global::mipl.Image* native)
		{
			pPtr = (global::std.ImagePtr*)MiplNative.CreateHolder(native);
		}

		/// <summary>
		/// A handle nobody disposed releases its shared pointer when it is collected.
		/// </summary>
		~ImageHandle()
		{
			Dispose(false);
		}

		/// <summary>
		/// Releases the shared pointer and with it the mipl::Image; a second call does nothing.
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
	}
}
