/*
 * Writes one history step plist describing the document's layers: the active layer position, an
 * optional initial layer, the visible layers, an optional crop description and a non-default
 * orientation. A hidden first layer is written separately as the initial layer and left out of the
 * Layers array, and the active index is shifted to match. Each layer dictionary holds its blend
 * settings, its filters from SerializeFiltersGroup, its mask, texture references and transform.
 * Texture files are registered with the cache manager as they are named. SaveHistoryState is the
 * entry point and reports success as a bool.
 */
using Common.Core.Interfaces;
using Common.Core.Models.Document;
using Common.Infrastructure.Enums;
using CyraTo;
using PListNet.Nodes;
using System;
using System.IO;
using System.Linq;
using System.Windows;

namespace Common.Core.Models.Document
{
    /// <summary>
    /// Serialization strategy of History Step.
    /// </summary>
    internal class SerializeHistoryStep
    {
        private IImageDocument _document { get; set; }

        internal SerializeHistoryStep(IImageDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// Any existing file is deleted first because FileMode.OpenOrCreate does not truncate; any
        /// exception while building or writing yields false.
        /// </summary>
        public bool SaveHistoryState(string pathToStep)
        {
            try
            {
                DictionaryNode probertyList = Serialize();

                if (File.Exists(pathToStep))
                {
                    File.Delete(pathToStep);
                }

                using (FileStream fs = File.Open(pathToStep, System.IO.FileMode.OpenOrCreate))
                {
                    PListNet.PList.Save(probertyList, fs, PListNet.PListFormat.Xml);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private DictionaryNode Serialize()
        {
            // ActiveLayerIndex is meant to index the Layers array written below, not the full
            // layer list.
            DictionaryNode dictionaryNode = new DictionaryNode
            {
                { "ActiveLayerIndex", new IntegerNode(GetCurrentLayerPosition())}
            };

           DictionaryNode initialLayer = SerializeInitialLayer();
            if (initialLayer != null)
            {
                dictionaryNode.Add("InitialLayerDictionary",initialLayer);
            }

            dictionaryNode.Add("Layers", SerializeLayers());

            DictionaryNode cropDescription = SerializeCropDescription();
            if (cropDescription != null)
            {
                dictionaryNode.Add("CropDescription", cropDescription);
            }

            IntegerNode imageOrientation = SerializeImageOrientation();
            if (imageOrientation != null)
            {
                dictionaryNode.Add("kMPHistoryDictionaryOrientationKey", imageOrientation);
            }

            return dictionaryNode;
        }

        /// <summary>
        /// The first layer, when hidden, is left out of the Layers array, so the index is shifted
        /// down by one. Example: layers [hidden base, A, B] with B current give IndexOf 2, minus 1
        /// = 1, which is B's place in the written [A, B]. Layers must be non-empty or First throws.
        /// </summary>
        private int GetCurrentLayerPosition()
        {
            ILayer activeLayer = _document.LayersManager.CurrentLayer;
            var layers = _document.LayersManager.Layers;
            var activeLayerPosition = layers.ToList().IndexOf(activeLayer);

            ILayer first = layers.First();
            if (first.IsHidden)
            {
                activeLayerPosition--;
            }
            return activeLayerPosition;
        }

        /// <summary>
        /// Every hidden layer is skipped here, not just the first.
        /// </summary>
        private ArrayNode SerializeLayers()
        {
            ArrayNode list = new ArrayNode();
            _document.LayersManager.Layers.ToList().
                ForEach(layer =>
                {
                    if (!layer.IsHidden)
                    {
                        list.Add(SerializeLayer(layer));
                    }
                });
            return list;
        }

        /// <summary>
        /// Only a hidden first layer becomes the initial layer; otherwise null is returned and the
        /// InitialLayerDictionary key is left out.
        /// </summary>
        private DictionaryNode SerializeInitialLayer()
        {
            ILayer layer = _document.LayersManager.Layers.First();
            if (layer.IsHidden)
            {
                // Passing true keeps TexturePath out of the initial layer's dictionary.
                return SerializeLayer(layer, true);
            }
            return null;
        }

        private DictionaryNode SerializeLayer(ILayer layer, bool isInitialLayer = false)
        {
            bool enabled = true;
            // Same rule as for filters: only LayerIsDisabled writes Enabled as false.
            if (layer.LayerEnabled == LayerEnabledEnum.LayerIsDisabled)
            {
                enabled = false;
            }

            SerializeFiltersGroup serializeFilterGroup = new SerializeFiltersGroup(_document);

            // The layer's whole filters group is serialized under SubLayersStates; MaskEnabled is
            // always written as true and TextureScaleMode as 0.
            DictionaryNode dictionaryNode = new DictionaryNode
            {
                { "Amount", new RealNode(layer.Opacity)},
                { "BlendModeIdentifier", new StringNode(layer.BlendMode.ToString())},
                { "BlendModeModified", new BooleanNode(layer.IsBlendModeChanged)},
                { "EffectsAmount", new RealNode(layer.FiltersAmount)},
                { "Enabled", new BooleanNode(enabled)},
                { "Hidden", new BooleanNode(layer.IsHidden)},
                { "Identifier", new StringNode(layer.State.ToString())},
                { "MaskEnabled", new BooleanNode(true)},
                { "Name", new StringNode(layer.Name)},
                { "SubLayersStates", serializeFilterGroup.Serialize(layer.FiltersGroup)},
                { "TextureScaleMode", new IntegerNode(0)}
            };

            StringNode mask = SerializeMask(layer);
            if (mask != null)
            {
                dictionaryNode.Add("HistoryMaskName", mask);
            }

            // SerializeImage still runs for the initial layer and registers its file with the
            // cache, even though the path is not written.
            StringNode image = SerializeImage(layer);
            if (image != null && !isInitialLayer)
            {
                dictionaryNode.Add("TexturePath", image);
            }

            // HistoryTextureName and TexturePath exclude each other: a modified original texture
            // gives the former, an unmodified one the latter, and an SVG layer gives neither.
            StringNode textureHistory = SerializeHistoryTexture(layer);
            if (textureHistory != null)
            {
                dictionaryNode.Add("HistoryTextureName", textureHistory);
            }

            // PresetUUID is written only when the filters group has a non-empty Uuid.
            if (!string.IsNullOrEmpty(layer.FiltersGroup.Uuid))
            {
                dictionaryNode.Add("PresetUUID", new StringNode(layer.FiltersGroup.Uuid));
            }

            // A matrix without a value means no Transform key for this layer.
            var matrix = _document.LayersManager.GetTransformMatrix(layer.ID, true);
            if (matrix.HasValue)
            {
                var matrixNotNull = matrix.Value;
                // Example: M12 = 0.5 and M21 = -0.5 are written as m12 = -0.5 and m21 = 0.5, while
                // the diagonal and offsets pass through unchanged.
                DictionaryNode matrixNode = new DictionaryNode
                {
                    { "m11", new RealNode(matrixNotNull.M11)},
                    { "m12", new RealNode(matrixNotNull.M21)}, //interchange anti-diagonal elements
                    { "m21", new RealNode(matrixNotNull.M12)},
                    { "m22", new RealNode(matrixNotNull.M22)},
                    { "tX", new RealNode(matrixNotNull.OffsetX)},
                    { "tY", new RealNode(matrixNotNull.OffsetY)}
                };

                dictionaryNode.Add("Transform", matrixNode);
            }

            return dictionaryNode;
        }

        private StringNode SerializeMask(ILayer layer)
        {
            if (layer.Mask == null)
            {
                return null;
            }
            return new StringNode(_document.CacheManager.AddMaskToResources(layer.MaskState, layer.Mask));
        }

        private StringNode SerializeHistoryTexture(ILayer layer)
        {
            if (layer.LayerType == LayerTypeEnum.SVG)
            {
                return null; //only not svg can save history.
            }

            if (!layer.IsOriginalTextureModyfied)
            {
                return null;
            }

            _document.CacheManager.AddFileToTemporaryCollection(layer.CacheNameImageFile);
            // Only the bare file name is stored here, unlike SerializeImage, which stores the
            // cache manager's serialized name.
            return new StringNode(Path.GetFileName(layer.CacheNameImageFile));
        }

        private StringNode SerializeImage(ILayer layer)
        {
            if (layer.LayerType == LayerTypeEnum.SVG)
            {
                return null; //only not svg can save raw textures.
            }

            if (layer.IsOriginalTextureModyfied)
            {
                return null;
            }

            _document.CacheManager.AddFileToTemporaryCollection(layer.CacheNameImageFile);
            return new StringNode(_document.CacheManager.SerializeCacheName(layer.CacheNameImageFile));
        }

        private IntegerNode SerializeImageOrientation()
        {
            // Regular orientation returns null so the orientation key is left out; any other value
            // is stored as the enum's integer.
            ImageOrientationEnum orietation = _document.FlipRotateImageManager.FlipRotateInfo.GetImageOrientation();
            if(orietation == ImageOrientationEnum.Regular)
            {
                return null;
            }

            return new IntegerNode((int)orietation);
        }

        private DictionaryNode SerializeCropDescription()
        {
            var crop = _document.ImageStorage.CropAdjustment;

            // Without a crop adjustment the CropDescription key is left out.
            if (crop == null)
            {
                return null;
            }

            var imageSize = _document.ImageStorage.ImageInfo.ImageSize;

            // CropDataConverter turns angle and location into the document's form; the location
            // depends on the angle, image size and crop size, while the crop size itself is
            // written unchanged.
            double angle = Common.Infrastructure.Common.Document.CropDataConverter.AngleConvertToDocument(crop.CropAngle);
            System.Drawing.Point recalculateLocation = Common.Infrastructure.Common.Document.CropDataConverter.CropLocationToDocument(crop.CropAngle, crop.CropLocation, imageSize, crop.CropSize);

            // Aspect ratio and guides type are always written as zero.
            return new DictionaryNode
            {
                { "aspectRatioHeight", new RealNode(0)},
                { "aspectRatioWidht", new RealNode(0)},
                { "cropRectHeight", new RealNode(crop.CropSize.Height)},
                { "cropRectWidht", new RealNode(crop.CropSize.Width)},
                { "cropRectX", new RealNode(recalculateLocation.X)},
                { "cropRectY", new RealNode(recalculateLocation.Y)},
                { "guidesType", new RealNode(0)},
                { "imageSizeHeight", new RealNode(imageSize.Height)},
                { "imageSizeWidht", new RealNode(imageSize.Width)},
                { "rotation", new RealNode(angle)}
            };
        }
    }
}
