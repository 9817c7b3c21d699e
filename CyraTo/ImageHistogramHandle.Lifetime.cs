namespace CyraTo
{
	public sealed partial class ImageHistogramHandle
	{
		/// <summary>
		/// Takes over the native object: the new shared pointer becomes its owner.
		/// </summary>
		internal unsafe ImageHistogramHandle(global::mipl.ImageHistogram* native)
		{
			pPtr = (global::std.ImageHistogramPtr*)MiplNative.CreateHolder(native);
		}

		/// <summary>
		/// A handle nobody disposed releases its shared pointer when it is collected.
		/// </summary>
		~ImageHistogramHandle()
		{
			Dispose(false);
		}

		/// <summary>
		/// Releases the shared pointer and with it the mipl::ImageHistogram; a second call does nothing.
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
