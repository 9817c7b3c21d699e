/*
 * Writes the Aurora-specific parts of an image document into a property list node, under the same
 * three keys the deserializer reads: the original image path, the bracket paths and the HDR
 * settings. Filter identifiers are written with HDR stored as HDR_2006.
 */
using PListNet.Nodes;

using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Core.Storages;

using CyraTo;

namespace Aurora.Core.Documents
{
    using Filters = Common.Infrastructure.Enums.Filters;

    public class AuroraSerializeSpecific : ISerializeSpecific
    {
        private AuroraImageDocument _document;
        /// <summary>
        /// The document is held as AuroraImageDocument, and the other members read its properties,
        /// so they need a document of that type.
        /// </summary>
        public AuroraSerializeSpecific(IImageDocument document)
        {
            _document = document as AuroraImageDocument;
        }

        public void AdditionData(DictionaryNode node)
        {
           node.Add("MPOriginalImagePath",SerializeOriginalImage());
           node.Add("kMPBracketsPaths",SerializeBracketsPaths());
           node.Add("kMPAurDocumentHDRSettingsKey", SerializeHDRSettings(_document.HdrSettings));
        }

        public string SerializeFilterIdentifier(Filters filterType)
        {
            if (filterType == Filters.HDR)
                return FilterNamesCollection.ToString(Filters.HDR_2006);
            return FilterNamesCollection.ToString(filterType);
        }

        private StringNode SerializeOriginalImage()
        {
            return new StringNode(_document.BracketImagePath); 
        }

        private ArrayNode SerializeBracketsPaths()
        {
            var arrayNode = new ArrayNode();
            // Each original stored path (the Key) is written back rather than the cached name. The
            // full path of each cached file (the Value) is registered in the cache manager's
            // temporary collection, so saving also changes the cache.
            foreach(var item in _document.BracketsPaths)
            {
                _document.CacheManager.AddFileToTemporaryCollection(_document.CacheManager.GetFullPathToResource(item.Value));
                arrayNode.Add(new StringNode(item.Key));
            }
            return arrayNode;
        }

        private DictionaryNode SerializeHDRSettings(HDRSettingWrapper hdrSettings)
        {
            // Key names, including the spelling of _chromaticAbberationReduction, must match those
            // read in CreateMiplSettings for the values to be read back.
            var dictionaryNode = new DictionaryNode();
            dictionaryNode.Add("_alignment",new BooleanNode(hdrSettings.Alignment));
            dictionaryNode.Add("_ghostReduction",new BooleanNode(hdrSettings.Deghost));
            dictionaryNode.Add("_chromaticAbberationReduction",new BooleanNode(hdrSettings.ChromaticAberrations));
            // Integer values written here are read back as long and narrowed to int.
            dictionaryNode.Add("_ghostAmount",new IntegerNode(hdrSettings.DeghostAmount));
            dictionaryNode.Add("_ghostRefImageIdx",new IntegerNode(hdrSettings.DeghostReferenceImageIndex));
            dictionaryNode.Add("_colorDenoise",new BooleanNode(hdrSettings.Denoise));
            dictionaryNode.Add("_singleImageToneMapping",new BooleanNode(hdrSettings.SingleImageHDR));
            return dictionaryNode;
        }
    }
}
