/*
 * Connects a crop control, reached through ICrop, to a CropImageModel that holds the image
 * document. Values set on the bindable properties (pixel width and height, image angle, golden
 * ratio, crop ratio) go to the model. The model answers through delegates wired in Init, which
 * forward to the crop control. LoadedCommand loads the document's image into the control and maps
 * any stored crop adjustment through the current flip/rotate orientation, while FlipRotateChanged
 * reapplies image and crop after a flip or rotate. The view model also places a small size readout
 * next to the mouse, offset by the active crop handle and by whether a drag rotate is under way.
 */
using Common.Core;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Crop.Models;
using Common.Crop.Views;
using Common.Infrastructure;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using Common.MVVM;
using Cropping.Enums;
using Cropping.Interfaces;
using CyraTo;
using Prism.Commands;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Drawing;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;
using ImageOrientationEnum = CyraTo.ImageOrientationEnum;

namespace Common.Crop.ViewModels
{
    public class CropImageViewModel : ObservableItem, INavigateAware
    {
        /// <summary>
        /// Created in Init, and its delegates are the path back from the model to this view model.
        /// Every setter that forwards to it depends on Init having run first.
        /// </summary>
        private CropImageModel _model;

        private BitmapSource _image;
        private int _cropHeightInPixel;
        private int _cropWidthInPixel;
        private double _cropAngle;
        private double _imageAngle;
        /// <summary>
        /// Set only through CropAngleIsChanging, and read by CropAngleChanging to choose between
        /// the two angle calls on the control.
        /// </summary>
        private bool _isAngleChanging;
        private bool _isDragRotating;
        private bool _isGoldenRatio;
        /// <summary>
        /// The crop control behind ICrop. Every model callback uses it without a null check, so it
        /// must be assigned before the model raises any of them; only LoadCropping tests it for
        /// null.
        /// </summary>
        private ICrop _cropInstance;
        private System.Drawing.Point _cropCenterInPixel;
        private System.Drawing.Point _cropLocationInPixel;
        private CropRatioEnum _cropRatio;
        private double _customRatioWidth;
        private double _customRatioHeight;
        private PointPositionEnum _currentPosition;
        private Point _currentMousePosition;
        /// <summary>
        /// Size of the size readout, set to 123 by 27 in Init. GetSizeViwerPosition builds every
        /// offset from these two values.
        /// </summary>
        private double _sizeViewerWidth;
        private double _sizeViewerHeight;

        private IImageDocument _document;
        private double _rotateAngle;

        private DelegateCommand _loadedCommand;
        private FrameworkElement _toolbarView;

        public FrameworkElement ToolbarView
        {
            get { return _toolbarView; }
            set
            {
                if (Equals(_toolbarView, value))
                    return;

                _toolbarView = value;
                RaisePropertyChanged(()=>ToolbarView);
            }
        }

        public ICrop CropInstance
        {
            get { return _cropInstance; }
            set
            {
                if (_cropInstance != value)
                {
                    _cropInstance = value;
                    RaisePropertyChanged(()=>CropInstance);
                }
            }
        }

        /// <summary>
        /// Each real change notifies bindings and then reports the new height to the model. Setting
        /// the same value does neither.
        /// </summary>
        public int CropHeightInPixel
        {
            get { return _cropHeightInPixel; }
            set
            {
                if (_cropHeightInPixel != value)
                {
                    _cropHeightInPixel = value;
                    RaisePropertyChanged(()=>CropHeightInPixel);
                    _model.CropHeightChanged(CropHeightInPixel);
                }
            }
        }

        /// <summary>
        /// Same flow as CropHeightInPixel, reporting the new width to the model's width handler.
        /// </summary>
        public int CropWidthInPixel
        {
            get { return _cropWidthInPixel; }
            set
            {
                if (_cropWidthInPixel != value)
                {
                    _cropWidthInPixel = value;
                    RaisePropertyChanged(()=>CropWidthInPixel);
                    _model.CropWidthChanged(CropWidthInPixel);
                }
            }
        }

        /// <summary>
        /// Unlike ImageAngle, this only notifies bindings and is never sent to the model.
        /// GetActualCropAdjustment reads it as the crop's angle.
        /// </summary>
        public double CropAngle
        {
            get { return _cropAngle; }
            set
            {
                if (_cropAngle != value)
                {
                    _cropAngle = value;
                    RaisePropertyChanged(()=>CropAngle);
                }
            }
        }

        /// <summary>
        /// Passes changes to the model's CropAngleChanged. The model reports angles to the control
        /// through the CropAngleChanging delegate wired in Init.
        /// </summary>
        public double ImageAngle
        {
            get { return _imageAngle; }
            set
            {
                if (_imageAngle != value)
                {
                    _imageAngle = value;
                    RaisePropertyChanged(()=>ImageAngle);
                    _model.CropAngleChanged(ImageAngle);
                }
            }
        }

        /// <summary>
        /// Read by GetSizeViwerPosition to choose the drag-rotate offset table instead of the
        /// normal one.
        /// </summary>
        public bool IsDragRotating
        {
            get { return _isDragRotating; }
            set
            {
                if (_isDragRotating != value)
                {
                    _isDragRotating = value;
                    RaisePropertyChanged(()=>IsDragRotating);
                }
            }
        }

        /// <summary>
        /// Forwards real changes to the model. CropIsGoldenRatioChanged also sets this property,
        /// and the equality check keeps a value that already matches from being passed to the model
        /// again.
        /// </summary>
        public bool IsGoldenRatio
        {
            get { return _isGoldenRatio; }
            set
            {
                if (_isGoldenRatio != value)
                {
                    _isGoldenRatio = value;
                    RaisePropertyChanged(()=>IsGoldenRatio);
                    _model.CropIsGoldenRatioChanged(IsGoldenRatio);
                }
            }
        }

        /// <summary>
        /// Only stored and notified here, like CropLocationInPixel. GetActualCropAdjustment copies
        /// both into its snapshot.
        /// </summary>
        public System.Drawing.Point CropCenterInPixel
        {
            get { return _cropCenterInPixel; }
            set
            {
                if (_cropCenterInPixel != value)
                {
                    _cropCenterInPixel = value;
                    RaisePropertyChanged(()=>CropCenterInPixel);
                }
            }
        }

        public System.Drawing.Point CropLocationInPixel
        {
            get { return _cropLocationInPixel; }
            set
            {
                if (_cropLocationInPixel != value)
                {
                    _cropLocationInPixel = value;
                    RaisePropertyChanged(()=>CropLocationInPixel);
                }
            }
        }

        /// <summary>
        /// Set only in LoadCropping, and only when the document has no crop adjustment.
        /// </summary>
        public BitmapSource Image
        {
            get { return _image; }
            private set
            {
                if (_image != value)
                {
                    _image = value;
                    RaisePropertyChanged(()=>Image);
                }
            }
        }

        /// <summary>
        /// A new ratio is mapped to its CropModeEnum, packed with the current custom width and
        /// height into a CropMode, and sent to the model. For example, choosing Ratio_4_3 sends
        /// Mode_4_3 together with whatever custom sizes are stored at that moment.
        /// </summary>
        public CropRatioEnum CropRatio
        {
            get { return _cropRatio; }
            set
            {
                if (_cropRatio != value)
                {
                    _cropRatio = value;
                    RaisePropertyChanged(()=>CropRatio);
                    var cropmode = new CropMode(GetCropModeChanged(CropRatio),CustomRatioWidth,CustomRatioHeight);
                    _model.CropModeChanged(cropmode);
                }

            }
        }

       

        /// <summary>
        /// Only notifies bindings, as CustomRatioHeight does. The custom width and height reach the
        /// model the next time CropRatio changes, because that setter reads both.
        /// </summary>
        public double CustomRatioWidth
        {
            get { return _customRatioWidth; }
            set
            {
                if (_customRatioWidth != value)
                {
                    _customRatioWidth = value;
                    RaisePropertyChanged(()=>CustomRatioWidth);
                  
                }
            }
        }

        public double CustomRatioHeight
        {
            get { return _customRatioHeight; }
            set
            {
                if (_customRatioHeight != value)
                {
                    _customRatioHeight = value;
                    RaisePropertyChanged(()=>CustomRatioHeight);
                }
            }
        }

        /// <summary>
        /// Also raises SizeViewerVisibility, which is derived from this value and has no setter of
        /// its own.
        /// </summary>
        public PointPositionEnum CurrentPosition
        {
            get { return _currentPosition; }
            set
            {
                if (_currentPosition != value)
                {
                    _currentPosition = value;
                    RaisePropertyChanged(() => CurrentPosition);
                    RaisePropertyChanged(() => SizeViewerVisibility);
                }
            }
        }

        /// <summary>
        /// Also raises SizeViwerPosition, so the readout moves with the mouse.
        /// </summary>
        public Point CurrentMousePosition
        {
            get { return _currentMousePosition; }
            set
            {
                if (_currentMousePosition != value)
                {
                    _currentMousePosition = value;
                    RaisePropertyChanged(()=>CurrentMousePosition);
                    RaisePropertyChanged(() => SizeViwerPosition);
                }
            }
        }

        public double SizeViewerWidth
        {
            get { return _sizeViewerWidth; }
            set
            {
                if (_sizeViewerWidth != value)
                {
                    _sizeViewerWidth = value;
                    RaisePropertyChanged(() => SizeViewerWidth);
                }
            }
        }

        public double SizeViewerHeight
        {
            get { return _sizeViewerHeight; }
            set
            {
                if (_sizeViewerHeight != value)
                {
                    _sizeViewerHeight = value;
                    RaisePropertyChanged(() => SizeViewerHeight);
                }
            }
        }

        /// <summary>
        /// Visible for any handle position and collapsed for None.
        /// </summary>
        public Visibility SizeViewerVisibility
        {
            get
            {
                if (CurrentPosition != PointPositionEnum.None)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Computed again on every read from the mouse position, the handle and the readout size.
        /// </summary>
        public Point SizeViwerPosition
        {
            get { return GetSizeViwerPosition(); }
        }

        /// <summary>
        /// Created on first read and reused afterwards, so bindings always get the same command
        /// instance.
        /// </summary>
        public DelegateCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                    _loadedCommand = new DelegateCommand(LoadedCommandExecute);
                return _loadedCommand;
            }
        }


        /// <summary>
        /// Init runs here, so the model and its callbacks exist before any binding sets a property.
        /// </summary>
        public CropImageViewModel()
        {
            Init();
        }

        /// <summary>
        /// Delegates to the model. _model is non-null here because the constructor has already run
        /// Init.
        /// </summary>
        public void InitDefaultSettings() => _model.InitDefaultSettings();

        private void Init()
        {
            // For any id other than the two cases, no toolbar is assigned and ToolbarView stays
            // null.
            switch (ApplicationHelper.Instance.ApplicationID)
            {
                case ApplicationIDEnum.Aurora:
                    ToolbarView = new CropToolbarAuroraView();
                    break;
                case ApplicationIDEnum.Luminar:
                    ToolbarView = new CropToolbarLuminarView();
                    break;
            }
            // These two setters only notify bindings, so they can run before _model is created.
            SizeViewerWidth = 123;
            SizeViewerHeight = 27;
            // Each delegate below lets the model drive this view model or the crop control. Ratio,
            // sizes, golden ratio and angle go on to CropInstance. GetActualCropAdjustment lets
            // the model read the current crop, and ResetCrop and FlipRotateChanged handle resets
            // and orientation changes.
            _model = new CropImageModel();
            _model.CropModeChanging = CropModeChanging;
            _model.CropWidthChanging = CropWidthChanging;
            _model.CropHeightChanging = CropHeightChanging;
            _model.CropIsGoldenRatioChanging = CropIsGoldenRatioChanged;
            _model.CropAngleChanging = CropAngleChanging;
            _model.CropAngleIsChanging = CropAngleIsChanging;
            _model.GetActualCropAdjustment = GetActualCropAdjustment;
            _model.ResetCrop = ResetCrop;
            _model.FlipRotateChanged = FlipRotateChanged;
        }

        private void FlipRotateChanged(FlipRotateInfo flipRotateInfo)
        {
            // Read before anything changes, because both the image size and the crop center
            // mapping below are based on this size.
            var oldImageSize = _model.GetImageDocument().ImageStorage.ImageInfo.ImageSize;

            var flipRotateParams = flipRotateInfo.GetImageOrientation();
            var flipRotateParamsDelta = flipRotateInfo.FlipRotateInfoDifference.GetImageOrientation();

            // A snapshot of the current crop, taken before the control receives the new image. Its
            // size and center are still in the previous orientation.
            var adjustment = GetActualCropAdjustment();

            // The source image gets only the difference transform, because the control already
            // shows it in the previous orientation. The displayed size uses the full orientation
            // applied to the stored image size.
            CropInstance.SetImage(Core.Models.FlipRotateHelper.ApplyFlipRotateTransform(CropInstance.GetSourceImage(),
                flipRotateInfo.FlipRotateInfoDifference), MiplFlipRotateHelper.GetFlipRotateSize(oldImageSize, flipRotateParams));
            // Crop size and center are mapped with the delta only, and the center is mapped
            // against the image size before the flip/rotate. The angle passes through unchanged.
            CropInstance.SetImageData(MiplFlipRotateHelper.GetFlipRotateSize(oldImageSize, flipRotateParams),
                MiplFlipRotateHelper.GetFlipRotateSize(adjustment.CropSize, flipRotateParamsDelta),
                adjustment.CropAngle,
                MiplFlipRotateHelper.GetVisualPoint(adjustment.CropCenter, Core.Models.FlipRotateHelper.GetSizeBeforeFlipRotate(oldImageSize, flipRotateInfo), flipRotateParamsDelta));
        }

        /// <summary>
        /// Maps each crop ratio to the CropModeEnum of the same name. CropModeChanging holds the
        /// reverse table.
        /// </summary>
        private CropModeEnum GetCropModeChanged(CropRatioEnum cropRatio)
        {
            switch (cropRatio)
            {
                case CropRatioEnum.Ratio_Free: return CropModeEnum.Mode_Free;
                case CropRatioEnum.Ratio_Original: return CropModeEnum.Mode_Original;
                case CropRatioEnum.Ratio_Transposed: return CropModeEnum.Mode_Transposed;
                case CropRatioEnum.Ratio_FacebookCover: return CropModeEnum.Mode_FacebookCover;
                case CropRatioEnum.Ratio_FacebookFeed: return CropModeEnum.Mode_FacebookFeed;
                case CropRatioEnum.Ratio_Custom: return CropModeEnum.Mode_Custom;
                case CropRatioEnum.Ratio_16_10: return CropModeEnum.Mode_16_10;
                case CropRatioEnum.Ratio_16_9: return CropModeEnum.Mode_16_9;
                case CropRatioEnum.Ratio_11_85: return CropModeEnum.Mode_11_85;
                case CropRatioEnum.Ratio_7_5: return CropModeEnum.Mode_7_5;
                case CropRatioEnum.Ratio_5_4: return CropModeEnum.Mode_5_4;
                case CropRatioEnum.Ratio_4_3: return CropModeEnum.Mode_4_3;
                case CropRatioEnum.Ratio_3_2: return CropModeEnum.Mode_3_2;
                case CropRatioEnum.Ratio_1_1: return CropModeEnum.Mode_1_1;
                case CropRatioEnum.Ratio_2_3: return CropModeEnum.Mode_2_3;
                case CropRatioEnum.Ratio_3_4: return CropModeEnum.Mode_3_4;
                case CropRatioEnum.Ratio_4_5: return CropModeEnum.Mode_4_5;
                case CropRatioEnum.Ratio_5_7: return CropModeEnum.Mode_5_7;
                case CropRatioEnum.Ratio_85_11: return CropModeEnum.Mode_85_11;
                case CropRatioEnum.Ratio_9_16: return CropModeEnum.Mode_9_16;
                case CropRatioEnum.Ratio_10_16: return CropModeEnum.Mode_10_16;

                // Any value not listed here falls back to Mode_Free. This mapping and the one in
                // CropModeChanging must gain new ratios together.
                default: return CropModeEnum.Mode_Free;
            }
        }

        /// <summary>
        /// Receives a mode from the model, maps it back to a ratio, and passes that ratio with the
        /// custom width and height to the control.
        /// </summary>
        private void CropModeChanging(CropMode cropMode)
        {
            // An unlisted mode leaves Ratio_Free. The mode goes straight to the crop control, and
            // the CropRatio property is not touched here.
            var cropRatioMode = CropRatioEnum.Ratio_Free;
            switch (cropMode.Mode)
            {
                case CropModeEnum.Mode_Free: cropRatioMode = CropRatioEnum.Ratio_Free; break;
                case CropModeEnum.Mode_Original: cropRatioMode = CropRatioEnum.Ratio_Original; break;
                case CropModeEnum.Mode_Transposed: cropRatioMode = CropRatioEnum.Ratio_Transposed; break;
                case CropModeEnum.Mode_FacebookCover: cropRatioMode = CropRatioEnum.Ratio_FacebookCover; break;
                case CropModeEnum.Mode_FacebookFeed: cropRatioMode = CropRatioEnum.Ratio_FacebookFeed; break;
                case CropModeEnum.Mode_Custom: cropRatioMode = CropRatioEnum.Ratio_Custom; break;
                case CropModeEnum.Mode_16_10: cropRatioMode = CropRatioEnum.Ratio_16_10; break;
                case CropModeEnum.Mode_16_9: cropRatioMode = CropRatioEnum.Ratio_16_9; break;
                case CropModeEnum.Mode_11_85: cropRatioMode = CropRatioEnum.Ratio_11_85; break;
                case CropModeEnum.Mode_7_5: cropRatioMode = CropRatioEnum.Ratio_7_5; break;
                case CropModeEnum.Mode_5_4: cropRatioMode = CropRatioEnum.Ratio_5_4; break;
                case CropModeEnum.Mode_4_3: cropRatioMode = CropRatioEnum.Ratio_4_3; break;
                case CropModeEnum.Mode_3_2: cropRatioMode = CropRatioEnum.Ratio_3_2; break;
                case CropModeEnum.Mode_1_1: cropRatioMode = CropRatioEnum.Ratio_1_1; break;
                case CropModeEnum.Mode_2_3: cropRatioMode = CropRatioEnum.Ratio_2_3; break;
                case CropModeEnum.Mode_3_4: cropRatioMode = CropRatioEnum.Ratio_3_4; break;
                case CropModeEnum.Mode_4_5: cropRatioMode = CropRatioEnum.Ratio_4_5; break;
                case CropModeEnum.Mode_5_7: cropRatioMode = CropRatioEnum.Ratio_5_7; break;
                case CropModeEnum.Mode_85_11: cropRatioMode = CropRatioEnum.Ratio_85_11; break;
                case CropModeEnum.Mode_9_16: cropRatioMode = CropRatioEnum.Ratio_9_16; break;
                case CropModeEnum.Mode_10_16: cropRatioMode = CropRatioEnum.Ratio_10_16; break;

            }

            CropInstance.SetCropRatio(cropRatioMode, cropMode.CustomModeWidth, cropMode.CustomModeHeight);

        }

        /// <summary>
        /// While CropAngleIsChanging has flagged an ongoing change, the angle goes to
        /// SetImageAngleProcessing; otherwise it goes to SetImageAngle. The model must therefore
        /// send the flag before the interim angles and clear it afterwards.
        /// </summary>
        private void CropAngleChanging(double angle)
        {
            if(_isAngleChanging)
                CropInstance.SetImageAngleProcessing(angle);
            else 
                CropInstance.SetImageAngle(angle);
        }

        /// <summary>
        /// Stores the flag for CropAngleChanging and tells the control whether a rotate is in
        /// progress.
        /// </summary>
        private void CropAngleIsChanging(bool isChanging)
        {
            _isAngleChanging = isChanging;
            CropInstance.SetIsRotating(_isAngleChanging);
        }

        /// <summary>
        /// The size callbacks pass pixel values straight to the control without touching the bound
        /// properties.
        /// </summary>
        private void CropWidthChanging(int width)
        {
            CropInstance.SetCropPixelWidth(width);
        }

        private void CropHeightChanging(int height)
        {
            CropInstance.SetCropPixelHeight(height);
        }

        /// <summary>
        /// Updates the bound property first and then the control, so bindings and control show the
        /// same state.
        /// </summary>
        private void CropIsGoldenRatioChanged(bool isGoldenRatio)
        {
            IsGoldenRatio = isGoldenRatio;
            CropInstance.SetGoldenRatio(isGoldenRatio);
        }

        /// <summary>
        /// Builds a snapshot from the properties' last set values, with CropSize made from the two
        /// pixel properties as width by height. FlipRotateChanged uses it, and the model reads it
        /// through its delegate.
        /// </summary>
        private CropAdjustment GetActualCropAdjustment()
        {
            return new CropAdjustment()
            {
                CropAngle = CropAngle,
                CropCenter = CropCenterInPixel,
                CropSize = new Size(CropWidthInPixel, CropHeightInPixel),
                CropLocation = CropLocationInPixel
            };
        }
        
        /// <summary>
        /// Runs when the view executes LoadedCommand.
        /// </summary>
        private void LoadedCommandExecute()
        {
            LoadCropping();
        }

        private void LoadCropping()
        {
            var document = _model.GetImageDocument();
            // Nothing is loaded while either the control or the document is missing.
            if (CropInstance == null || document == null)
                return;

            var originalImage = document.ImageStorage.ImageCurrent.Image;
            var cropAdjustment = document.ImageStorage.CropAdjustment;

            // A missing FlipRotateInfo counts as Degree0, meaning no orientation change.
            var flipRotateParams = document.ImageStorage.FlipRotateInfo?.GetImageOrientation() ?? ImageOrientationEnum.Degree0;

            // With a stored crop, the uncropped image from the model is given to the control when
            // there is one. The stored size and center are then mapped with the full orientation
            // before they are passed on.
            if (cropAdjustment != null)
            {
                var image = _model.GetImageWithoutCrop();
                if (image != null)
                {
                    CropInstance.UpdateImage(image.Image);
                }
                
                CropInstance.SetImageData(MiplFlipRotateHelper.GetFlipRotateSize(document.ImageStorage.ImageInfo.ImageSize, flipRotateParams),
                    MiplFlipRotateHelper.GetFlipRotateSize(cropAdjustment.CropSize, flipRotateParams),
                    cropAdjustment.CropAngle,
                    MiplFlipRotateHelper.GetVisualPoint(cropAdjustment.CropCenter, document.ImageStorage.ImageInfo.ImageSize, flipRotateParams));
            }
            else
            {
                // Without a stored crop, the current image is shown as it is, and the control gets
                // the oriented image size.
                Image = originalImage;
                CropInstance.SetImage(originalImage, 
                    MiplFlipRotateHelper.GetFlipRotateSize(document.ImageStorage.ImageInfo.ImageSize, flipRotateParams));
            }
        }

        /// <summary>
        /// Forwards a reset from the model straight to the control.
        /// </summary>
        private void ResetCrop()
        {
            CropInstance.ResetImageData();
        }

        private Size GetImagePixelSize(BitmapSource image)
        {
            return new Size(image.PixelWidth,image.PixelHeight);
        }

        /// <summary>
        /// The model keeps the document. LoadCropping later reads it back through GetImageDocument
        /// rather than from _document.
        /// </summary>
        public void OnNavigateTo(IImageDocument document)
        {
            _document = document;
            _model.NavigateTo(_document);
        }


        public void OnNavigateFrom()
        {

        }

        /// <summary>
        /// Picks an offset for the readout from the active handle, using one table while drag
        /// rotating and another otherwise, and adds it to the mouse position. None and unlisted
        /// positions add nothing. With the default 123 by 27, Right while not rotating gives
        /// (-61.5, 13.5), so a mouse at (200, 100) places the readout at (138.5, 113.5).
        /// </summary>
        private Point GetSizeViwerPosition()
        {
            Point mouseOffset;
            if (IsDragRotating)
            {
                switch (CurrentPosition)
                {
                    case PointPositionEnum.Left:
                        mouseOffset = new Point(SizeViewerHeight, 0);
                        break;
                    case PointPositionEnum.Right:
                        mouseOffset = new Point(-SizeViewerWidth /2 + SizeViewerHeight/2, 0);
                        break;
                    case PointPositionEnum.Bottom:
                        mouseOffset = new Point(-SizeViewerWidth, 0);
                        break;
                    case PointPositionEnum.BottomLeft:
                        // With the default size, BottomLeft while rotating gives (-136.5, -27).
                        mouseOffset = new Point(-SizeViewerWidth - SizeViewerHeight/2, -SizeViewerHeight);
                        break;
                    case PointPositionEnum.BottomRight:
                        mouseOffset = new Point(-SizeViewerWidth, -SizeViewerHeight * 2);
                        break;
                    case PointPositionEnum.Top:
                        mouseOffset = new Point(-SizeViewerWidth /2 + SizeViewerHeight/2, -SizeViewerHeight * 2);
                        break;
                    case PointPositionEnum.TopLeft:
                        mouseOffset = new Point(SizeViewerHeight, -SizeViewerHeight * 2);
                        break;
                    case PointPositionEnum.TopRight:
                        mouseOffset = new Point(SizeViewerHeight, -SizeViewerHeight);
                        break;
                    default: mouseOffset = new Point();
                        break;
                }
                
            }
            else
            {
                switch (CurrentPosition)
                {
                    case PointPositionEnum.Left:
                        mouseOffset = new Point(SizeViewerHeight/2, SizeViewerHeight/2);
                        break;
                    case PointPositionEnum.Right:
                        mouseOffset = new Point(-SizeViewerWidth /2, SizeViewerHeight/2);
                        break;
                    case PointPositionEnum.Bottom:
                        mouseOffset = new Point(-SizeViewerWidth - SizeViewerHeight/2, SizeViewerHeight/2);
                        break;
                    case PointPositionEnum.BottomLeft:
                        mouseOffset = new Point(-SizeViewerWidth - SizeViewerHeight/2, -SizeViewerHeight/2);
                        break;
                    case PointPositionEnum.BottomRight:
                        // With the default size, this gives (-136.5, -40.5).
                        mouseOffset = new Point(-SizeViewerWidth - SizeViewerHeight/2, -SizeViewerHeight * 1.5);
                        break;
                    case PointPositionEnum.Top:
                        mouseOffset = new Point(-SizeViewerWidth /2 , -SizeViewerHeight * 1.5);
                        break;
                    case PointPositionEnum.TopLeft:
                        mouseOffset = new Point(SizeViewerHeight/2, -SizeViewerHeight * 1.5);
                        break;
                    case PointPositionEnum.TopRight:
                        mouseOffset = new Point(SizeViewerHeight/2, -SizeViewerHeight/2);
                        break;
                    default: mouseOffset = new Point();
                        break;
                }
            }

            // Point is a struct, so Offset changes this local copy and leaves CurrentMousePosition
            // as it was.
            var position = CurrentMousePosition;
            position.Offset(mouseOffset.X,mouseOffset.Y);
            return position;
        }
    }
}
