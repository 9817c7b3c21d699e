/*
 * Wraps one document layer as a bindable item for a layers list: the constructor copies the
 * layer's ID, name, blend mode, display number, type, enabled state and opacity into fields, then
 * builds a thumbnail. Each property setter stores its value and raises a change notification, with
 * no equality check. The instance listens on the shared event aggregator for blend-mode and
 * flip/rotate events. The first is forwarded through LayerBlendModeChanged, and the second
 * rebuilds the thumbnail and reports it through ThumbnailUpdated. Edits such as renaming, blend
 * mode changes and removal do not touch these fields; they go to the layers service of whichever
 * image document is current at call time.
 */
using System;
using System.Drawing;
using Aurora.Core.Documents;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.FlipRotateEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using Common.MVVM;
using Common.Core.DataModels.Parameters;
using CyraTo;
using Prism.Events;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;
using System.Windows.Media.Imaging;
using Common.Infrastructure.DataModels;

namespace Aurora.Layers.Models
{
    public class LayerModel : ObservableItem
    {
        private readonly IEventAggregator _eventAggregator;

        private ILayer _layer;
        private uint _id;
        private int _displayNumber;
        private string _name;
        private bool _isSelectedLayout;
        private bool _isLocked;
        private int _opacity;
        private int _thumbWidth;
        private int _thumbHeight;
        private BlendModeEnum _blendMode;
        private BitmapSource _imageMask;
        private BitmapSource _imagePreview;
        private LayerTypeEnum _layerType;
        private LayerEnabledEnum _layerEnabled;
        /// <summary>
        /// Half-size thumbnail bounds; UpdateThumbnail doubles them, so the thumbnail size is
        /// computed against 38 by 30.
        /// </summary>
        private const int _thumbMaxWidth = 19;
        private const int _thumbMaxHeight = 15;
        private ImageResizing _resizer;
        /// <summary>
        /// Raised with the layer ID carried by a global blend-mode event, which need not be this
        /// model's own layer, so handlers compare that ID with ID.
        /// </summary>
        public Action<uint, BlendModeEnum> LayerBlendModeChanged;
        /// <summary>
        /// Receives ImagePreview after UpdateThumbnail regenerates it; not raised when the layer
        /// type and display number skip regeneration.
        /// </summary>
        public Action<BitmapSource> ThumbnailUpdated;

        public uint ID
        {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged(() => ID);
            }
        }

        public BlendModeEnum BlendMode
        {
            get { return _blendMode; }
            set
            {
                _blendMode = value;
                RaisePropertyChanged(() => BlendMode);
            }
        }

        public BitmapSource ImageMask
        {
            get { return _imageMask; }
            set
            {
                _imageMask = value;
                RaisePropertyChanged(() => ImageMask);
            }
        }

        public BitmapSource ImagePreview
        {
            get { return _imagePreview; }
            set
            {
                _imagePreview = value;
                RaisePropertyChanged(() => ImagePreview);
            }
        }

        public LayerTypeEnum LayerType
        {
            get { return _layerType; }
            set
            {
                _layerType = value;
                RaisePropertyChanged(() => LayerType);
            }
        }

        public LayerEnabledEnum LayerEnabled
        {
            get { return _layerEnabled; }
            set
            {
                _layerEnabled = value;
                RaisePropertyChanged(() => LayerEnabled);
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public int DisplayNumber
        {
            get { return _displayNumber; }
            set
            {
                _displayNumber = value;
                RaisePropertyChanged(() => DisplayNumber);
            }
        }

        public bool IsSelectedLayout
        {
            get { return _isSelectedLayout; }
            set
            {
                _isSelectedLayout = value;
                RaisePropertyChanged(() => IsSelectedLayout);
            }
        }

        public int Opacity
        {
            get { return _opacity; }
            set
            {
                _opacity = value;
                RaisePropertyChanged(() => Opacity);
            }
        }

        public bool IsLocked
        {
            get { return _isLocked; }
            set
            {
                _isLocked = value;
                RaisePropertyChanged(() => IsLocked);
            }
        }

        public int ThumbWidth
        {
            get { return _thumbWidth; }
            set
            {
                _thumbWidth = value;
                RaisePropertyChanged(() => ThumbWidth);
            }
        }

        public int ThumbHeight
        {
            get { return _thumbHeight; }
            set
            {
                _thumbHeight = value;
                RaisePropertyChanged(() => ThumbHeight);
            }
        }

        public int ThumbMaxWidth
        {
            get { return _thumbMaxWidth; }
        }

        public int ThumbMaxHeight
        {
            get { return _thumbMaxHeight; }
        }

        public LayerModel(ILayer layer, bool isLocked = false)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            // Handlers run on the UI thread; passing false for keepSubscriberReferenceAlive makes
            // Prism hold the subscriptions weakly, so this model can be collected without
            // unsubscribing.
            _eventAggregator.GetEvent<LayerBlendModeChanged>().Subscribe(OnLayerBlendModeChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<FlipRotateChanged>().Subscribe(OnFlipRotateChanged, ThreadOption.UIThread, false);

            _layer = layer;
            _resizer = new ImageResizing();

            // Fields are written directly so construction raises no change notifications; only the
            // thumbnail dimensions and preview, set through properties inside UpdateThumbnail,
            // notify.
            _id = layer.ID;
            _blendMode = layer.BlendMode;
            _displayNumber = layer.DisplayNumber;
            _name = layer.Name;
            // Layer opacity is a fraction scaled to a whole percentage by truncation: 0.755
            // becomes 75.5 and then 75.
            _opacity = (int)(layer.Opacity * 100);
            _layerType = layer.LayerType;
            _layerEnabled = layer.LayerEnabled;
            _isLocked = isLocked;

            UpdateThumbnail();
        }

        private void OnFlipRotateChanged(FlipRotateInfo obj)
        {
            UpdateThumbnail();
        }

        private void OnLayerBlendModeChanged(LayerBlendModeChangedParameters parameters)
        {
            RaiseLayerBlendModeChanged(parameters.Layer, parameters.BlendMode);
        }

        private void RaiseLayerBlendModeChanged(ILayer layer, BlendModeEnum blendMode)
        {
            if (LayerBlendModeChanged != null)
            {
                LayerBlendModeChanged.Invoke(layer.ID, blendMode);
            }
        }

        private void RaiseThumbnailUpdated()
        {
            if (ThumbnailUpdated != null)
            {
                ThumbnailUpdated.Invoke(ImagePreview);
            }
        }

        public void UpdateThumbnail()
        {
            // The layer's image size is passed to the resizer with twice the thumbnail maxima, 38
            // by 30; the resulting size is stored even when no new preview is built.
            Size newSize = _resizer.GetMaxImageSize(_layer.GetImageSize(), ThumbMaxWidth * 2, ThumbMaxHeight * 2);

            ThumbWidth = newSize.Width;
            ThumbHeight = newSize.Height;

            // Only default layers, or the layer with display number 0, get a regenerated preview;
            // for any other layer ImagePreview keeps its previous value and ThumbnailUpdated is
            // not raised.
            if (_layerType == LayerTypeEnum.DefaultLayer || _displayNumber == 0)
            {
                ImagePreview = _layer?.GetThumbnail(newSize);
                RaiseThumbnailUpdated();
            }
        }

        public void ChangeLayerName(string newName)
        {
            // Name is not changed here; the rename is sent by ID to the current document's layers
            // service.
            AuroraImageDocumentContainer.Instance.CurrentImageDocument.LayersService
                .SetLayerName(_id, newName);
        }

        public void SetBlendMode(BlendModeEnum blendMode)
        {
            SetBlendMode(_id, blendMode);
        }

        /// <summary>
        /// This call and the later ReturnBlendModeAfterPreview both address this layer's ID on
        /// whichever document is current when each runs.
        /// </summary>
        public void PreviewBlendMode(BlendModeEnum blendMode)
        {
            PreviewBlendMode(_id, blendMode);
        }

        public void ReturnBlendModeAfterPreview(BlendModeEnum blendMode)
        {
            AuroraImageDocumentContainer.Instance.CurrentImageDocument.LayersService
                .ReturnBlendModeAfterPreview(_id, blendMode);
        }

        /// <summary>
        /// Uses the given ID rather than _id, so it can remove any layer of the current document.
        /// </summary>
        public void RemoveLayer(uint layerID)
        {
            AuroraImageDocumentContainer.Instance.CurrentImageDocument.LayersService
                .RemoveLayer(layerID);
        }

        /// <summary>
        /// These overloads take an explicit ID and back the public instance methods, which pass
        /// _id.
        /// </summary>
        internal void SetBlendMode(uint layerID, BlendModeEnum blendMode)
        {
            AuroraImageDocumentContainer.Instance.CurrentImageDocument.LayersService
                .SetBlendMode(layerID, blendMode);
        }

        internal void PreviewBlendMode(uint layerID, BlendModeEnum blendMode)
        {
            AuroraImageDocumentContainer.Instance.CurrentImageDocument.LayersService
                .PreviewBlendMode(layerID, blendMode);
        }
    }
}
