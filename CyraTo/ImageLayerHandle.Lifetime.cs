namespace CyraTo
{
	public sealed partial class ImageLayerHandle
	{
		/// <summary>
		/// Takes over the native object: the new shared pointer becomes its owner.
		/// </summary>
		internal unsafe ImageLayerHandle(global::mipl.ImageLayer* native)
		{
			pPtr = (global::std.ImageLayerPtr*)MiplNative.CreateHolder(native);
		}

		/// <summary>
		/// A handle nobody disposed releases its shared pointer when it is collected.
		/// </summary>
		~ImageLayerHandle()
		{
			Dispose(false);
		}

		/// <summary>
		/// Releases the shared pointer and with it the mipl::ImageLayer; a second call does nothing.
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
