namespace CyraTo
{
	/// <summary>
	/// Where and how an image layer is added to the processor.
	/// </summary>
	public class AddLayerParameters
	{
		public uint LayerAfterId;
		public bool DoInvertCrop;
		public ImageMappingModes ImageMappingMode;
		public bool IgnoreRotation;

		public AddLayerParameters(uint layerAfterId, bool doInvertCrop, ImageMappingModes imageMappingMode, bool ignoreRotation)
		{
			LayerAfterId = layerAfterId;
			DoInvertCrop = doInvertCrop;
			ImageMappingMode = imageMappingMode;
			IgnoreRotation = ignoreRotation;
		}
	}
}
