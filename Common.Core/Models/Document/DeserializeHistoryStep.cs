/*
 * Restores a document to a saved history step read from a property-list file. SetHistoryStep loads
 * the root dictionary, and ParseState pauses rendering, puts the layers manager into load mode,
 * then applies orientation and crop. The first "Layers" entry is written onto an existing layer,
 * with "InitialLayerDictionary" going to the first layer when that layer is hidden. Each later
 * entry creates a new image or adjustment layer after the current last one and fills it. Load mode
 * and rendering are restored, the saved active layer is selected and masks are refreshed, whether
 * parsing succeeds or a layer fails.
 */
using System;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Storages;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Document;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using CyraTo;
using PListNet;
using PListNet.Nodes;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media;
using Common.Core.Managers;

namespace Common.Core.Models.Document
{
    /// <summary>
    /// File for history step deserialization
    /// </summary>
    internal class DeserializeHistoryStep
    {
        // Document
        private IImageDocument _document { get; set; }

        /// <summary>
        /// Set only by ValidateRaw, to the extension of a rejected raw file, so the caller can
        /// report which type was refused.
        /// </summary>
        public string ErrorInfo { get;private set; }

        internal DeserializeHistoryStep(IImageDocument document)
        {
            _document = document;
        }

        internal DocumentErrorsEnum SetHistoryStep(string pathToStep)
        {
            // Cleared so an extension left by an earlier call does not carry over to this one.
            ErrorInfo = string.Empty;
            // An unreadable or non-dictionary file gives a null root node, which is reported as
            // a history step error.
            DictionaryNode rootNode = GetRootNode(pathToStep);
            if (rootNode == null)
                return DocumentErrorsEnum.GetHistoryStepError;
            return ParseState(rootNode);
        }

        private DictionaryNode GetRootNode(string pathToStep)
        {
            FileStream fileStream = null;

            // A path with no file-name part yields null without touching the file system.
            if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(pathToStep)))
                return null;

            try
            {
                fileStream = File.Open(pathToStep, FileMode.Open, FileAccess.Read);
                // Any exception while opening or parsing is swallowed and ends in null, and a root
                // that is not a dictionary also gives null.
                return PList.Load(fileStream) as DictionaryNode;
            }
            catch { }
            finally
            {
                // The stream is closed on every path, including after the successful return.
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }

            return null;
        }

        private DocumentErrorsEnum ParseState(DictionaryNode rootNode)
        {
            // This must come first: render operations stop and load mode starts before any
            // orientation, crop or layer change, and SetDocumentToNormalState undoes both.
            SetDocumentToLoadingState();

            //own parameters
            SetImageOrientation(
                (int)PListParseHelper.GetValueLongNode(
                    rootNode, "kMPHistoryDictionaryOrientationKey"));
            SetCropDescription(
                PListParseHelper.GetDictionaryNode(
                    rootNode, "CropDescription"));
            // This is the position as stored in the file, which does not count a hidden initial
            // layer; SelectActiveLayer adjusts it.
            long activeLayerIndex = PListParseHelper.GetValueLongNode(
                rootNode, "ActiveLayerIndex");

            //layers params
            var initialLayerDictionary = PListParseHelper.GetDictionaryNode(rootNode, "InitialLayerDictionary");
            var layers = PListParseHelper.GetArrayNode(rootNode, "Layers");

            var initialLayer = _document.LayersManager.Layers.First();
            // If the initial layer is hidden, "InitialLayerDictionary" belongs to it and "Layers"
            // begins with the layer after it; otherwise "Layers" begins with the initial layer
            // itself. Example: with a hidden initial layer and three entries, entry 0 fills
            // manager layer 1, and entries 1 and 2 become new layers.
            bool isInitialLayerIsHidden = initialLayer.IsHidden;

            //set data to Initial layer
            if (isInitialLayerIsHidden)
                ParseLayerData(initialLayerDictionary, initialLayer);

            for (int i = 0; i < layers.Count; i++)
            {
                DictionaryNode layerNode = layers[i] as DictionaryNode;
                // Entry 0 always fills an existing layer, and the continue keeps it out of
                // ParseLayer.
                if (i == 0) //set data to Image layer
                {
                    if (isInitialLayerIsHidden)
                    {
                        ParseLayerData(layerNode, _document.LayersManager.Layers.ToList()[1]);
                        continue;
                    }

                    ParseLayerData(layerNode, initialLayer);
                    continue;
                }

                // Each later entry is appended after the current last layer, so the new layers
                // follow the array order.
                DocumentErrorsEnum layerError = ParseLayer(layerNode);
                if (layerError != DocumentErrorsEnum.None)
                {
                    // Returns at once on a layer error, after the document is put back to normal
                    // state with rendering restarted.
                    SetDocumentToNormalState((int)activeLayerIndex);
                    return layerError;
                }
            }

            SetDocumentToNormalState((int)activeLayerIndex);
            return DocumentErrorsEnum.None;
        }

        private void SetDocumentToLoadingState()
        {
            // Adding render operations is stopped before load mode begins, and
            // SetDocumentToNormalState reverses both in the opposite order.
            _document.LayersManager.ProcessingManager.StopAddRenderOperations();
            _document.LayersManager.StartDocumentLoad();
        }

        private void SetDocumentToNormalState(int currentLayerPos)
        {
            // Load mode ends and the active layer is chosen before rendering resumes. A forced
            // render of the current state follows, and mask previews are refreshed last.
            _document.LayersManager.StopDocumentLoad();
            SelectActiveLayer(currentLayerPos);

            _document.LayersManager.ProcessingManager.StartAddRenderOperations();
            _document.LayersManager.ForceRenderCurrentState(true);

            UpdateAllMasks();
        }

        private void UpdateAllMasks()
        {
            // Works over a snapshot of the layer list.
            foreach (var layer in _document.LayersManager.Layers.ToList())
            {
                UpdateMasksPreview(layer);
            }
        }

        /// <summary>
        /// Update layer mask and masks of its filters
        /// </summary>
        /// <param name="layer">Layer</param>
        private void UpdateMasksPreview(ILayer layer)
        {
            // Refreshes the layer's own mask preview and then each filter's, both by ID, and only
            // where a mask is set.
            if (layer.Mask != null)
            {
                _document.LayersManager.LayerMaskUpdate(layer.ID, true);
            }
            layer.FiltersGroup.Filters.ToList().ForEach(filter =>
            {
                if (filter.Mask != null)
                {
                    _document.LayersManager.LayerMaskUpdate(filter.ID, true);
                }
            });
        }

        /// <summary>
        /// Select selected layer
        /// </summary>
        /// <param name="layerPos">Layer index</param>
        private void SelectActiveLayer(int layerPos)
        {
            // The stored index skips a hidden first layer, so one is added in that case; for
            // example, stored index 0 with a hidden first layer selects position 1.
            int currentLayerPos = layerPos;
            var layers = _document.LayersManager.Layers;
            if (layers.First().IsHidden)
                currentLayerPos++;

            ILayer activeLayer = layers.First();
            // An index outside the list, negative included, falls back to the first layer.
            if (currentLayerPos >= 0 && currentLayerPos < layers.Count)
            {
                activeLayer = _document.LayersManager.Layers.ToList()[currentLayerPos];
            }
            if (activeLayer != null)
            {
                _document.LayersManager.SetCurrentLayer(activeLayer.ID);
            }
        }

        /// <summary>
        /// Create layer filters and set layer values from history node
        /// </summary>
        /// <param name="layerNode">History node</param>
        /// <param name="layer">Layer</param>
        private DocumentErrorsEnum ParseLayerData(DictionaryNode layerNode, ILayer layer)
        {
            // A new filters parser is made for each layer; it uses the document's cache manager.
            DeserializeFiltersGroup deserializeFilters = new DeserializeFiltersGroup(_document);

            // The filters group is applied first, and parsing it also writes lens-correction
            // switches into the layer's develop parameters.
            _document.LayersManager.UpdateFilterGroup(layer.ID, deserializeFilters.ParseFiltersGroup(layerNode, layer));

            // The cast requires the layer to be the concrete Layer type.
            SetLayerValues(layerNode, (Layer)layer);

            //mask 
            SetLayerMask(layerNode, layer);

            // This method has no error path of its own and always reports None.
            return DocumentErrorsEnum.None;
        }

        /// <summary>
        /// Set layer mask from document`s resources
        /// </summary>
        /// <param name="node">Layer history node</param>
        /// <param name="layer">Layer</param>
        protected void SetLayerMask(DictionaryNode node, ILayout layer)
        {
            // Uses the same "HistoryMaskName" key as filter masks; with no name, the layer mask is
            // left as it is.
            string maskPath = PListParseHelper.GetValueStringNode(node, "HistoryMaskName");
            if (string.IsNullOrEmpty(maskPath))
                return;

            List<byte> mask = _document.CacheManager.GetMaskFromResources(maskPath);
            // The mask goes through the layers manager rather than being written on the layer
            // directly.
            _document.LayersManager.SetMask(layer, mask, true); 
        }

        /// <summary>
        /// Create new ImageLayer or new AdjustmentLayer 
        /// set Texture from history node
        /// </summary>
        /// <param name="layerNode">History node</param>
        private DocumentErrorsEnum ParseLayer(DictionaryNode layerNode)
        {
            // A new layer is always placed after the last existing one, so an empty layer list is
            // reported as a history step error.
            if (_document.LayersManager.Layers.Count == 0)
            {
                return DocumentErrorsEnum.GetHistoryStepError;
            }
            uint lastLayerID = _document.LayersManager.Layers.Last().ID;
            string texturePath = PListParseHelper.GetValueStringNode(layerNode, "TexturePath");
            string fileName = PListParseHelper.GetValueStringNode(layerNode, "HistoryTextureName");

            ILayer newLayer = null;
            // An entry with neither "TexturePath" nor "HistoryTextureName" describes an adjustment
            // layer.
            if (string.IsNullOrEmpty(texturePath)
                && string.IsNullOrEmpty(fileName))
            {
                newLayer = _document.LayersManager.AddAdjustmentLayerAfterLayer(lastLayerID, null);
            }
            else
            {
                string texturePathNew = string.Empty;
                if (!string.IsNullOrEmpty(texturePath))
                {
                    // "TexturePath" is resolved through the cache first. When that gives an empty
                    // path, the full resource path built from "HistoryTextureName" is used
                    // instead.
                    texturePathNew = _document.CacheManager.GetFileFromCache(texturePath);
                }
                if (string.IsNullOrEmpty(texturePathNew))
                {
                    texturePathNew = _document.CacheManager.GetFullPathToResource(fileName);
                }

                // The raw check runs on the resolved path before any decoding; if it fails, the
                // result is OpenRawError with ErrorInfo already set.
                if (!ValidateRaw(texturePathNew))
                    return DocumentErrorsEnum.OpenRawError;

                MiplImage miplImage = LoadImage(texturePathNew);
                if (miplImage == null)
                {
                    return DocumentErrorsEnum.GetHistoryStepError;
                }

                // The new image layer gets the resolved path's file name as its name and the full
                // path as its source, and it goes after the recorded last layer.
                newLayer = _document.LayersManager.AddImageLayerAfterLayer(new AddImageLayerParameters(miplImage, Path.GetFileName(texturePathNew), texturePathNew, lastLayerID, false));

                // A layer built from a "HistoryTextureName" resource is flagged as having a
                // modified original texture.
                if (!string.IsNullOrEmpty(fileName))
                {
                    ((Layer)newLayer).SetLayerOriginalTextureModyfied();
                }
            }
            // New layers then go through the same filter, value and mask parsing as existing ones.
            return ParseLayerData(layerNode, newLayer);
        }

        private MiplImage LoadImage(string fileName)
        {
            // Compressed bytes held by the cache manager are preferred; only when it returns null
            // is the file decoded through the document's deserialize specifics.
            List<byte> initialData = _document.CacheManager.GetCompressData(fileName);
            if (initialData == null)
                return _document.DeserializeSpecific.LoadImage(fileName);

            return new MiplImage(initialData);
        }

        private bool ValidateRaw(string pathToFile)
        {
            string ext = Path.GetExtension(pathToFile);
            // Raw files are refused only when SaveLoadRaw is not enabled. The extension is
            // compared in lower case, and the null-conditional lets a null extension through to
            // the check.
            if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.SaveLoadRaw))
            {
                if (ImageFileTypes.IsRawExtension(ext?.ToLower()))
                {
                    ErrorInfo = ext;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Set crop from history node
        /// </summary>
        /// <param name="cropNode">History node</param>
        private void SetCropDescription(DictionaryNode cropNode)
        {
            // A missing crop dictionary leaves the crop untouched.
            if (cropNode == null)
                return;

            CropAdjustment cropAdjustment = new CropAdjustment();

            Size cropSize = new Size();
            Point cropLocation = new Point();
            Size cropImageSize = new Size();

            double cropAngle = 0.0;


            // Reals are truncated to int, absent keys keep zero, and the aspect-ratio keys are
            // matched but ignored. Key spellings such as "cropRectWidht" and "imageSizeWidht" must
            // match the stored file exactly as written.
            foreach (var node in cropNode)
            {
                switch (node.Key)
                {
                    case "cropRectHeight":
                        cropSize.Height = (int)(node.Value as RealNode).Value;
                        break;
                    case "cropRectWidht":
                        cropSize.Width = (int)(node.Value as RealNode).Value;
                        break;
                    case "cropRectX":
                        cropLocation.X = (int)(node.Value as RealNode).Value;
                        break;
                    case "cropRectY":
                        cropLocation.Y = (int)(node.Value as RealNode).Value;
                        break;
                    case "imageSizeHeight":
                        cropImageSize.Height = (int)(node.Value as RealNode).Value;
                        break;
                    case "imageSizeWidht":
                        cropImageSize.Width = (int)(node.Value as RealNode).Value;
                        break;
                    case "rotation":
                        cropAngle = (node.Value as RealNode).Value;
                        break;
                    case "aspectRatioHeight":
                        break;
                    case "aspectRatioWidht":
                        break;
                }
            }

            // The angle is converted first because the location conversion takes the converted
            // angle, the image size and the crop size. The center is then derived from the crop
            // size and the converted location.
            cropAdjustment.CropAngle = CropDataConverter.AngleConvertFromDocument(cropAngle);
            cropAdjustment.CropLocation = CropDataConverter.CropLocationFromDocument(cropAdjustment.CropAngle, cropLocation, cropImageSize, cropSize);
            cropAdjustment.CropSize = cropSize;
            cropAdjustment.CropCenter = CropDataConverter.GetCenterCrop(cropSize, cropAdjustment.CropLocation);

            _document.CropManager.CropImage(cropAdjustment);
        }

        /// <summary>
        /// Set flip rotate infomration
        /// </summary>
        /// <param name="imageOrientationNode">Orientation history node</param>
        private void SetImageOrientation(int imageOrientationNode)
        {
            // A stored orientation of 0 leaves flip and rotation untouched.
            if (imageOrientationNode == 0)
                return;

            // The flip-rotate manager is set first because every following call reads its
            // FlipRotateInfo. The document, brush service, layers manager and image storage all
            // receive that same info before the UI update is raised.
            _document.FlipRotateImageManager.SetFlipRotateInfo((ImageOrientationEnum)imageOrientationNode);

            _document.SetImageOrientation(_document.FlipRotateImageManager.FlipRotateInfo);
            _document.BrushService.SetImageOrientation(_document.FlipRotateImageManager.FlipRotateInfo);
            _document.LayersManager.SetImageOrientation(_document.FlipRotateImageManager.FlipRotateInfo, true);

            _document.ImageStorage.UpdateImageSize(_document.FlipRotateImageManager.FlipRotateInfo);

            _document.FlipRotateImageManager.RaiseUIUpdate();
        }

        /// <summary>
        /// Set layer values from history node
        /// </summary>
        /// <param name="layerNode">History node</param>
        /// <param name="layer">Layer</param>
        private void SetLayerValues(DictionaryNode layerNode, Layer layer)
        {
            // Keys not cased below are ignored.
            foreach (var node in layerNode)
            {
                string nodeName = node.Key;
                switch (nodeName)
                {
                    // The name is written only when it differs from the current one.
                    case "Name":
                        string name = (node.Value as StringNode).Value;
                        if (name != layer.Name)
                        {
                            layer.Name = name;
                        }
                        break;
                    case "Enabled":
                        bool enable = (node.Value as BooleanNode).Value;
                        if (enable && layer.LayerEnabled != LayerEnabledEnum.Visible)
                        {
                            layer.LayerEnabled = LayerEnabledEnum.Visible;
                        }
                        if (!enable && layer.LayerEnabled != LayerEnabledEnum.Invisible)
                        {
                            layer.LayerEnabled = LayerEnabledEnum.Invisible;
                        }
                        break;
                    case "Hidden":
                        bool hidden = (node.Value as BooleanNode).Value;
                        break;
                    case "EffectsAmount":
                        double layerAmount = (node.Value as RealNode).Value;
                        break;
                    case "Amount":
                        double opacity = (node.Value as RealNode).Value;
                        // Opacity and blend mode are changed through the layers manager by ID, and
                        // only when the stored value differs from the layer's.
                        if (opacity != layer.Opacity)
                        {
                            _document.LayersManager.SetLayerOpacity(layer.ID, opacity);
                        }
                        break;
                    case "BlendModeIdentifier":
                        BlendModeEnum identifier;
                        // An identifier that does not parse leaves the layer's blend mode
                        // unchanged.
                        if (!BlendModeEnum.TryParse(((StringNode)node.Value).Value, out identifier)) break;
                        if (identifier != layer.BlendMode)
                        {
                            _document.LayersManager.SetLayerBlendMode(layer.ID, identifier);
                        }
                        break;
                    case "BlendModeModified":
                        bool modified = (node.Value as BooleanNode).Value;
                        if (modified != layer.IsBlendModeChanged)
                        {
                            layer.IsBlendModeChanged = modified;
                        }
                        break;

                    case "Transform":
                        DictionaryNode transformNode = node.Value as DictionaryNode;
                        // The matrix starts as identity, so any absent key keeps its identity
                        // entry. The node's "m12" is stored into M21 and "m21" into M12.
                        Matrix matrix = Matrix.Identity;
                        foreach (var cNode in transformNode)
                        {
                            nodeName = cNode.Key;
                            switch (nodeName)
                            {
                                case "m11":
                                    matrix.M11 = (cNode.Value as RealNode).Value;
                                    break;
                                case "m12":
                                    matrix.M21 = (cNode.Value as RealNode).Value;
                                    break;
                                case "m21":
                                    matrix.M12 = (cNode.Value as RealNode).Value;
                                    break;
                                case "m22":
                                    matrix.M22 = (cNode.Value as RealNode).Value;
                                    break;
                                case "tX":
                                    matrix.OffsetX = (cNode.Value as RealNode).Value;
                                    break;
                                case "tY":
                                    matrix.OffsetY = (cNode.Value as RealNode).Value;
                                    break;
                            }
                        }
                        // The assembled matrix is applied through the layers manager by layer ID.
                        _document.LayersManager.SetTransformMatrix(layer.ID, matrix, true, true);
                        break;
                }
            }
        }
    }
}
