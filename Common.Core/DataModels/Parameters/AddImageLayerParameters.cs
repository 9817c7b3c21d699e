/*
 * Gathers the inputs for adding an image layer: the native image, layer name, file name and the ID
 * of the layer to insert after, plus optional ID, crop inversion, mapping mode and rotation flag.
 * Every overload chains to the first and adds one option; anything not given keeps its default of
 * no ID, no inverted crop, DontCare mapping and rotation not ignored.
 */
using CyraTo;

namespace Common.Core.DataModels.Parameters
{
    public class AddImageLayerParameters
    {
        internal CyraTo.MiplImage MiplImage { get; set; }
        internal string LayerName { get; set; }
        internal string FileName { get; set; }

        internal uint LayerAfterId { get; set; }
        internal uint? Id { get; set; }

        internal bool DoInvertCrop { get; set; } = false;

        internal ImageMappingModes ImageMappingMode { get; set; } = ImageMappingModes.DontCare;

        internal bool IgnoreRotation { get; set; }

        public AddImageLayerParameters(MiplImage image, string layerName, string fileName, uint afterLayerID, bool ignoreRotation = false)
        {
            MiplImage = image;
            LayerName = layerName;
            FileName = fileName;
            LayerAfterId = afterLayerID;
            IgnoreRotation = ignoreRotation;

        }

        public AddImageLayerParameters(MiplImage image, string layerName, string fileName, uint afterLayerID, ImageMappingModes imagemappingMode, bool ignoreRotation = false) :
            this(image, layerName, fileName, afterLayerID, ignoreRotation)
        {
            ImageMappingMode = imagemappingMode;
        }

        /// <summary>
        /// Only this overload sets Id, which the Layer constructor that takes these parameters
        /// requires; it accepts no ignoreRotation, so IgnoreRotation stays false.
        /// </summary>
        public AddImageLayerParameters(MiplImage image, string layerName, string fileName, uint afterLayerID, uint id) :
            this(image, layerName, fileName, afterLayerID)
        {
            Id = id;
        }

        public AddImageLayerParameters(MiplImage image, string layerName, string fileName, uint afterLayerID, bool doInvertCrop, bool ignoreRotation = false) :
            this(image, layerName, fileName, afterLayerID, ignoreRotation)
        {
            DoInvertCrop = doInvertCrop;
        }
    }
}
