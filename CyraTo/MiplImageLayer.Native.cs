namespace CyraTo
{
	public partial class MiplImageLayer
	{
		/// <summary>
		/// An image layer that shows the image; the id names it in the processor.
		/// </summary>
		public unsafe MiplImageLayer(MiplImage image, uint id)
		{
			_imageLayer = new ImageLayerHandle((global::mipl.ImageLayer*)MiplNative.CreateLayer(id, image.GetNativeData()));
			_id = id;
		}

		private MiplImageLayer(ImageLayerHandle imageLayer, uint id)
		{
			_imageLayer = imageLayer;
			_id = id;
		}

		internal unsafe global::mipl.BaseLayer* GetNativeLayer()
		{
			return (global::mipl.BaseLayer*)_imageLayer.op_MemberSelection();
		}

		/// <summary>
		/// A layer of its own with the same values and image, and a copy of the mask.
		/// </summary>
		internal unsafe MiplImageLayer Copy()
		{
			return new MiplImageLayer(new ImageLayerHandle((global::mipl.ImageLayer*)MiplNative.CopyLayer(GetNativeLayer())), _id);
		}
	}
}
