/*
 * Holds the editable state of one layer: its native image source, opacity, blend mode, filters
 * group, develop parameters, mask and transform matrix. Construction stores the identity values,
 * then InitValues resets the adjustable settings and picks the layer type from whether an image
 * source was given, and last an empty filters group is tied to the layer's ID. State and MaskState
 * are GUID tokens that ChangeState and ChangeMaskState replace with fresh ones and that the
 * history setters put back directly. Clone copies memberwise and then deep-copies the mask bitmap,
 * filters group and develop parameters.
 */
using Common.Core.Containers;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using CyraTo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.DataModels.Parameters;

namespace Common.Core.DataModels
{
    internal class Layer : ILayer, ILayout, ICloneable
    {
        /// <summary>
        /// Cached thumbnail; built on the first GetThumbnail call and then returned for every later
        /// call, whatever size is asked for.
        /// </summary>
        BitmapSource _imagePreview;

        public uint ID { get; private set; }
        public bool IsRaw { get; private set; }
        public double Opacity { get; set; }
        public double FiltersAmount { get; set; }
        public BlendModeEnum BlendMode { get; set; }
        public bool IsBlendModeChanged { get; set; }

        public LayerEnabledEnum LayerEnabled { get; set; }
        public LayerTypeEnum LayerType { get; private set; }
        public int DisplayNumber { get; private set; }
        public string Name { get; set; }

        public BitmapSource ImageMask { get; set; }
        public FiltersGroupDTO FiltersGroup { get; set; }
        public bool IsPresetChanged { get; set; }

        public string WorkspaceIdentifier { get; private set; }
        public bool IsWorkspaceChanged { get; set; }

        public Guid State { get; set; }
        public CyraTo.MiplImage ImageSource { get; private set; }
        public List<byte> Mask { get; set; }
        public Guid MaskState { get; private set; }
        public bool IsHidden { get; private set; }
        public bool IsBaseLayer { get; private set; }
        public string CacheNameImageFile { get; set; }
        public bool IsOriginalTextureModyfied { get; private set; }
        public ImageMappingModes ImageMappingMode { get; set; }
        public DevelopParameters DevelopParameters { get; set; }
        public Matrix TransformMatrix { get; set; }

        /// <summary>
        /// The name is the translation of "Layer" followed by a space and the number, so number 3
        /// gives that translation plus " 3"; no image source is passed, so InitValues makes this a
        /// blend layer.
        /// </summary>
        public Layer(uint id, int displayNumber) : this(id, string.Format("{0} {1}",
           TranslatorExtension.Translate("Layer"), displayNumber), string.Empty)
        {
            DisplayNumber = displayNumber;
        }

        public Layer(
            uint id,
            string name,
            string cacheNameImageFile,
            MiplImage imageSource = null,
            bool isHiddenLayer = false,
            bool isBaseLayer = false)
        {
            ID = id;
            Name = name;
            CacheNameImageFile = cacheNameImageFile;
            ImageSource = imageSource;
            IsHidden = isHiddenLayer;
            IsBaseLayer = isBaseLayer;
            ImageMappingMode = ImageMappingModes.DontCare;

            // Must run after ImageSource is assigned, because it picks LayerType and IsRaw from
            // whether an image source exists.
            InitValues();

            // Built after InitValues so the group starts with an empty filter list and carries
            // this layer's ID.
            FiltersGroup = new FiltersGroupDTO()
            {
                Filters = new List<IFilterDTO>(),
                LayerID = ID
            };
        }

        /// <summary>
        /// Id.Value throws InvalidOperationException when the parameters hold no ID, so only
        /// parameters built with an explicit id fit here; the mapping mode is assigned after
        /// chaining because InitValues resets it to DontCare.
        /// </summary>
        public Layer(AddImageLayerParameters parameters) : this(
            parameters.Id.Value,
            parameters.LayerName,
            parameters.FileName,
            parameters.MiplImage)
        {
            ImageMappingMode = parameters.ImageMappingMode;
        }

        public void SetLayerOriginalTextureModyfied()
        {
            IsOriginalTextureModyfied = true;
        }

        public void ChangeState()
        {
            // Replaces the token with a new GUID, while SetStateFromHistory sets it back to a
            // saved one.
            State = Guid.NewGuid();
        }

        public void ChangeMaskState()
        {
            MaskState = Guid.NewGuid();
        }

        public void SetStateFromHistory(Guid guid)
        {
            State = guid;
        }

        public void SetMaskStateFromHistory(Guid guid)
        {
            MaskState = guid;
        }

        public void SetWorkspaceId(string workspaceId)
        {
            WorkspaceIdentifier = workspaceId;
        }

        void InitValues()
        {
            DevelopParameters = new DevelopParameters();
            State = Guid.NewGuid();
            MaskState = Guid.NewGuid();
            Opacity = 1.0;
            FiltersAmount = 1.0;
            IsPresetChanged = false;
            LayerEnabled = LayerEnabledEnum.Enabled;
            // Each layer starts with its own random workspace identifier until SetWorkspaceId
            // replaces it.
            WorkspaceIdentifier = Guid.NewGuid().ToString();
            IsWorkspaceChanged = false;
            ImageMappingMode = ImageMappingModes.DontCare;

            _imagePreview = null;
            // Without an image source the layer is a blend layer and not raw; with one, IsRaw is
            // taken from the native image.
            if (ImageSource == null)
            {
                LayerType = LayerTypeEnum.BlendInLayerAbove;
                IsRaw = false;
            }
            else
            {
                LayerType = LayerTypeEnum.Image;
                IsRaw = ImageSource.GetIsRaw();
            }
        }

        public object Clone()
        {
            // MemberwiseClone shares reference members, so the three below are replaced with
            // copies; ImageSource, Mask, TransformMatrix aside, the image source, mask byte list
            // and cached thumbnail stay shared with the original.
            Layer newLayer = (Layer)MemberwiseClone();
            newLayer.ImageMask = ImageMask?.Clone();
            newLayer.FiltersGroup = (FiltersGroupDTO)FiltersGroup.Clone();
            newLayer.DevelopParameters = (DevelopParameters)DevelopParameters.Clone();

            return newLayer;
        }

        /// <summary>
        /// Swaps only the image source and name; LayerType and IsRaw keep the values InitValues
        /// chose at construction.
        /// </summary>
        public void SetImageSourceForInitialLayer(MiplImage image, string layerName)
        {
            ImageSource = image;
            Name = layerName;
        }

        public BitmapSource GetThumbnail(System.Drawing.Size size)
        {
            // The setting picks the native call: the plain thumbnail when raw develop is already
            // applied at load, otherwise one with raw develop applied. A null ImageSource leaves
            // the cache null, so the next call tries again.
            if (_imagePreview == null)
            {
                if (AppStorages.AppSettings.IsRawDevelopApplyInLoadImage)
                {
                    _imagePreview = ImageSource?.GetThumbnail(size);
                }
                else
                {
                    _imagePreview = ImageSource?.GetThumbnailWithRawDevelop(size);
                }
            }
            return _imagePreview;
        }

        public void FlipRotateImagePreview(Common.Infrastructure.DataModels.FlipRotateInfoDiff diff)
        {
            // Replaces the cached thumbnail with a transformed one, so later GetThumbnail calls
            // return it without rebuilding from the source.
            _imagePreview = Models.FlipRotateHelper.ApplyFlipRotateTransform(_imagePreview, diff);
        }

        public Size GetImageSize()
        {
            // A layer without an image source reports a 0 by 0 size.
            return ImageSource?.GetSize() ?? new Size(0, 0);
        }

        public void PresetCreated(IFiltersGroupDTO preset)
        {
            // Clears the changed flag and gives the filters group the preset's Uuid.
            IsPresetChanged = false;
            FiltersGroup.Uuid = preset.Uuid;
        }
    }
}
