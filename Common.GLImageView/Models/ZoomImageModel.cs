/*
 * Bridges the view's zoom area and a document's image state. LoadModel asks the view for its size
 * through GetSizeView, initialises the state with it, and subscribes the state's info event plus
 * three aggregator events: background color, space key down and space key up. It then pushes the
 * current info, and UnloadModel removes the same subscriptions using the stored tokens. The space
 * key only toggles SpacePressed and raises a parameterless notification, so listeners read the
 * property themselves. Grid resizes reach the state through SetParentGridSize.
 */
using Common.Core.Interfaces;
using System;
using System.Windows;
using Common.Core.Models.Image;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Prism.Events;
using System.Windows.Media;
using Common.Infrastructure.Settings;

namespace Common.GLImageView.Models
{
    public class ZoomImageModel
    {

        #region Private Fields

        private IImageState _imageState;
    
        #endregion

        #region Protected Fields

        protected readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Tokens returned in LoadModel and needed in UnloadModel. The first of them belongs to the
        /// background color event.
        /// </summary>
        private SubscriptionToken _layoutChangedSubcriptionToken;
        private SubscriptionToken _spaceKeyDownEventSubcriptionToken;
        private SubscriptionToken _spaceKeyUpEventSubcriptionToken;

        #endregion
    
        #region Public Events

        public event Action<ImageStateInfo> ImageStateInfoChanged;
        public event Action<SolidColorBrush> BackgroundColorChanged;
        public event Action SpacePressedChanged;
        public Func<Size> GetSizeView;

        #endregion

        #region Public Fields
        /// <summary>
        /// Set only by the space key handlers, and it keeps its last value after UnloadModel.
        /// </summary>
        public bool SpacePressed { get; private set; }
        /// <summary>
        /// False while no image state is loaded; otherwise the state is asked again on every read.
        /// </summary>
        public bool IsCanMoveImage 
        {
            get => _imageState?.IsCanMoveImage() ?? false;
        }
        #endregion

        #region Public Constructors

        public ZoomImageModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }
    
        #endregion
    
        #region Public Methods

        public void LoadModel(IImageState imageState)
        {
            _imageState = imageState;
            if (_imageState == null)
            {
                return;
            }
            // The state is initialised before the info handler is attached, so the initial info
            // reaches listeners through SetCurrentValues rather than through the handler.
            _imageState.LoadMode(GetSizeView(), true);
            _imageState.ImageStateInfoChanged += OnImageStateInfoChanged;
            _layoutChangedSubcriptionToken = _eventAggregator.GetEvent<BackgroundColorChangedEvent>().Subscribe(OnBackgroundColorChangedEvent, ThreadOption.UIThread);
            _spaceKeyDownEventSubcriptionToken = _eventAggregator.GetEvent<SpaceKeyDownEvent>().Subscribe(OnSpaceKeyDown, ThreadOption.UIThread);
            _spaceKeyUpEventSubcriptionToken = _eventAggregator.GetEvent<SpaceKeyUpEvent>().Subscribe(OnSpaceKeyUp, ThreadOption.UIThread);
            SetCurrentValues();
        }

        /// <summary>
        /// Precondition: a non-null image state must be loaded, because the state is dereferenced
        /// without a check.
        /// </summary>
        public void UnloadModel()
        {
            _imageState.ImageStateInfoChanged -= OnImageStateInfoChanged;
            _eventAggregator.GetEvent<BackgroundColorChangedEvent>().Unsubscribe(_layoutChangedSubcriptionToken);
            _eventAggregator.GetEvent<SpaceKeyDownEvent>().Unsubscribe(_spaceKeyDownEventSubcriptionToken);
            _eventAggregator.GetEvent<SpaceKeyUpEvent>().Unsubscribe(_spaceKeyUpEventSubcriptionToken);
            _imageState = null;
        }

        private void OnSpaceKeyDown()
        {
            SpacePressed = true;
            SpacePressedChanged?.Invoke();
        }

        private void OnSpaceKeyUp()
        {
            SpacePressed = false;
            SpacePressedChanged?.Invoke();
        }
        
        /// <summary>
        /// Reads the color from global settings, independent of the loaded image state.
        /// </summary>
        public SolidColorBrush GetSelectedColor()
        {
            return CommonSettings.Instance.GetSelectedBackgroundColor();
        }

        #endregion

        #region Private Methods
        private void SetCurrentValues()
        {
            // The view size is requested twice. A 0×0 size, as before layout, is not passed to the
            // state.
            if (RaiseGetSizeView() != new Size(0, 0))
            {
                _imageState.ParentGridSizeChanged(RaiseGetSizeView());
            }
            RaiseImageStateInfoChanged(_imageState.ImageStateInfo);
        }
        #endregion
    
        #region Event Handlers

        private void OnBackgroundColorChangedEvent(SolidColorBrush color)
        {
            BackgroundColorChanged?.Invoke(color);
        }

        private void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
        {
            RaiseImageStateInfoChanged(imageStateInfo);
        }

        #endregion
    
        #region Raise Event Handlers

        private void RaiseImageStateInfoChanged(ImageStateInfo imageStateInfo)
        {
            ImageStateInfoChanged?.Invoke(imageStateInfo);
        }

        private Size RaiseGetSizeView()
        {
            // Returns Size.Empty when no delegate is set, and Size.Empty is not equal to a 0×0
            // size.
            return GetSizeView == null ? Size.Empty : GetSizeView.Invoke();
        }

        /// <summary>
        /// Ignored while no image state is loaded.
        /// </summary>
        public void SetParentGridSize(Size size)
        {
            if (_imageState == null)
            {
                return;
            }
            _imageState.ParentGridSizeChanged(size);
        }
        #endregion
    }
}
