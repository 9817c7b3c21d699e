/*
 * Holds three visibility flags for the current image, the original image and a splitter, and
 * switches them among three layouts. Default shows the current image only, compare shows all
 * three, and quick compare shows the original only. CompareVisibilityModel drives the switches
 * through two events subscribed in Init, and the public methods can also be called directly. Quick
 * compare remembers whether the splitter was showing when it began, so leaving it returns to the
 * compare layout or the default one. Each property raises a change notification only when its
 * value actually changes.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Core.Interfaces;
using Common.GLImageView.Models;
using Common.ImageView.Interfaces;
using Common.MVVM;

namespace Common.GLImageView.ViewModels
{
    public class CompareVisibilityViewModel : ObservableItem
    {
        #region Fields
        private CompareVisibilityModel _compareVisibilityModel;
        private bool _originalImageIsVisible;
        private bool _imageIsVisible;
        private bool _splitterImageIsVisible;
        /// <summary>
        /// Splitter visibility saved on entering quick compare. RemoveQuickCompareVisibility reads
        /// it to pick the layout to return to.
        /// </summary>
        private bool _splitterImageIsVisibleBeforeQuickCompare;
        /// <summary>
        /// Blocks re-entry into quick compare. A second entry would save the splitter as false,
        /// because the first entry hid it, and the compare layout would be lost.
        /// </summary>
        private bool _isQuickCompareActivate;
        #endregion

        #region Constructors

        public CompareVisibilityViewModel()
        {
            Init();
        }

        #endregion

        #region Properties

        public bool OriginalImageIsVisible
        {
            get { return _originalImageIsVisible; }
            set
            {
                if (_originalImageIsVisible != value)
                {
                    _originalImageIsVisible = value;
                    RaisePropertyChanged(() => OriginalImageIsVisible);
                }
            }
        }

        public bool ImageIsVisible
        {
            get { return _imageIsVisible; }
            set
            {
                if (_imageIsVisible != value)
                {
                    _imageIsVisible = value;
                    RaisePropertyChanged(() => ImageIsVisible);
                }
            }
        }

        public bool SplitterImageIsVisible
        {
            get { return _splitterImageIsVisible; }
            set
            {
                if (_splitterImageIsVisible != value)
                {
                    _splitterImageIsVisible = value;
                    RaisePropertyChanged(() => SplitterImageIsVisible);
                }
            }
        }

        #endregion

        #region Public Methods

        public void LoadControlSettings(IControlSettings controlSettings, IImageDocument document)
        {
            _compareVisibilityModel.LoadModel(controlSettings, document);
        }

        public void ResetControlSettings()
        {
            _compareVisibilityModel.UnloadModel();
        }

        /// <summary>
        /// Splitter hidden, original hidden, current image shown. This is also the initial layout
        /// set by Init.
        /// </summary>
        public void SetDefaultVisibility()
        {
            SplitterImageIsVisible = false;
            OriginalImageIsVisible = false;
            ImageIsVisible = true;
        }

        /// <summary>
        /// Example: from the compare layout (all three true), this saves true and then shows only
        /// the original. Removing quick compare later calls SetCompareVisibility and restores all
        /// three.
        /// </summary>
        public void SetQuickCompareVisibility()
        {
            if (_isQuickCompareActivate)
                return;
            _splitterImageIsVisibleBeforeQuickCompare = SplitterImageIsVisible;
            SplitterImageIsVisible = false;
            OriginalImageIsVisible = true;
            ImageIsVisible = false;
            _isQuickCompareActivate = true;
        }

        /// <summary>
        /// Not guarded by _isQuickCompareActivate. Calling it when quick compare is not active
        /// still resets the layout from the last saved splitter value, which starts as false and so
        /// yields the default layout.
        /// </summary>
        public void RemoveQuickCompareVisibility()
        {
            if (_splitterImageIsVisibleBeforeQuickCompare)
                SetCompareVisibility();
            else
                SetDefaultVisibility();
            _isQuickCompareActivate = false;
        }

        /// <summary>
        /// Compare layout: current image, original image and splitter all shown together.
        /// </summary>
        public void SetCompareVisibility()
        {
            SplitterImageIsVisible = true;
            OriginalImageIsVisible = true;
            ImageIsVisible = true;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The model is created here and kept for the view model's lifetime. LoadControlSettings
        /// and ResetControlSettings only load it and unload it.
        /// </summary>
        private void Init()
        {
            _compareVisibilityModel = new CompareVisibilityModel();
            _compareVisibilityModel.CompareVisibilityChanged += OnModelCompareVisibilityChanged;
            _compareVisibilityModel.QuickCompareVisibilityChanged += OnModelQuickCompareVisibilityChanged;
            SetDefaultVisibility();
        }

        /// <summary>
        /// A true flag selects the compare layout and a false one the default layout. Any saved
        /// quick-compare state is left untouched.
        /// </summary>
        private void OnModelCompareVisibilityChanged(bool isVisible)
        {
            if (isVisible)
                SetCompareVisibility();
            else
                SetDefaultVisibility();
        }

        /// <summary>
        /// A true flag enters quick compare, ignored if it is already active, and a false flag
        /// leaves it.
        /// </summary>
        private void OnModelQuickCompareVisibilityChanged(bool isVisible)
        {
            if (isVisible)
                SetQuickCompareVisibility();
            else
                RemoveQuickCompareVisibility();
        }
        #endregion
    }
}
