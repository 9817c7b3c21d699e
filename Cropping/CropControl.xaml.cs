/*
 * Shows an image under a crop rectangle that the user can resize with its corner and edge thumbs,
 * move by dragging the image, or turn by rotating the image around the crop centre. Every crop
 * value is kept twice: in screen units for layout and in source pixels for the final cut, with
 * PixelToUnitRatio converting between them. The ICrop methods load an image, size it to fit the
 * control, rebuild the rotation matrix and place the crop. The thumb drag handlers then call
 * MoveImage, ResizeCrop or RotateImage, and these hand the geometry to CropHelper, MatrixHelper
 * and TurnCrop. State is shared through dependency properties and the _currentMatrix, ratio,
 * inversion and rotation fields, and most updates end in UpdateCropSizeRelated or
 * UpdateCropCenterPointRelatedToImage, which refresh the derived values.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using Cropping.Interfaces;
using Cropping.Enums;
using Cropping.Helpers;
using Cropping.Models;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Cropping
{
    public partial class CropControl : UserControl, ICrop
    {
        /// <summary>
        /// Holds the ICrop that bindings can read. The Loaded handler puts the control itself here,
        /// so a binding on this property receives the control's crop API.
        /// </summary>
        public static readonly DependencyProperty CropInterfaceProperty =
            DependencyProperty.Register("CropInterface", typeof(ICrop), typeof(CropControl));

        /// <summary>
        /// The bitmap that is displayed and that GetCroppedImage cuts from. It has no change
        /// callback, so setting it alone does not recompute sizes. SetImage or SetImageData must be
        /// called for that.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source",
            typeof(BitmapSource), typeof(CropControl), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The control's actual size in screen units. Half of it is the control centre, which is
        /// also the crop centre because the crop is centred in the control.
        /// </summary>
        public static readonly DependencyProperty ControlSizeProperty = DependencyProperty.Register("ControlSize", typeof(Size), typeof(CropControl),
            new FrameworkPropertyMetadata(new Size()));

        /// <summary>
        /// The displayed size of the unrotated image in screen units. UpdateImageSize fits it
        /// inside the control, less ControlPaddingWidth, with the source aspect ratio.
        /// </summary>
        public static readonly DependencyProperty ImageSizeProperty = DependencyProperty.Register("ImageSize", typeof(Size), typeof(CropControl),
            new FrameworkPropertyMetadata(new Size()));

        /// <summary>
        /// The source size in pixels. It is zero when Source is null, and it is the basis for
        /// PixelToUnitRatio and the image aspect ratio.
        /// </summary>
        public static readonly DependencyProperty ImageSizePxProperty = DependencyProperty.Register("ImageSizePx", typeof(System.Drawing.Size), typeof(CropControl),
            new FrameworkPropertyMetadata(new System.Drawing.Size()));

        /// <summary>
        /// The crop size in screen units, mirrored in pixels by CropPixelWidth and CropPixelHeight.
        /// UpdateCropPixelSizeFromScreen derives the pixels from this value, and
        /// UpdateCropSizeFromPixels goes the other way.
        /// </summary>
        public static readonly DependencyProperty CropSizeProperty = DependencyProperty.Register("CropSize", typeof(Size), typeof(CropControl),
            new FrameworkPropertyMetadata(new Size()));

        /// <summary>
        /// Crop height in source pixels. SetCropPixelHeight and GetCroppedImage read and write it.
        /// </summary>
        public static readonly DependencyProperty CropPixelHeightProperty = DependencyProperty.Register("CropPixelHeight", typeof(int), typeof(CropControl),
            new FrameworkPropertyMetadata(0));

        /// <summary>
        /// Crop width in source pixels, the counterpart of CropPixelHeight.
        /// </summary>
        public static readonly DependencyProperty CropPixelWidthProperty = DependencyProperty.Register("CropPixelWidth", typeof(int), typeof(CropControl),
            new FrameworkPropertyMetadata(0));


        /// <summary>
        /// The aspect constraint on the crop. Ratio_Free is the default, and UpdateCropRatioRelated
        /// returns early for it.
        /// </summary>
        public static readonly DependencyProperty CropRatioProperty = DependencyProperty.Register("CropRatio", typeof(CropRatioEnum), typeof(CropControl),
            new FrameworkPropertyMetadata(CropRatioEnum.Ratio_Free));

        /// <summary>
        /// The factor used in every conversion between pixels and screen units. It is registered
        /// without a default, so it starts at the double default of 0 until UpdatePixelToUnitRatio
        /// sets it from ImageSizePx and ImageSize.
        /// </summary>
        public static readonly DependencyProperty PixelToUnitRatioProperty = DependencyProperty.Register("PixelToUnitRatio", typeof(double), typeof(CropControl));

        /// <summary>
        /// Padding around the fitted image, coerced to at least _minControlPaddingWidth. For
        /// example, setting 2 stores 5. Each change rebuilds the layout through
        /// UpdateControlSizeRelated.
        /// </summary>
        public static readonly DependencyProperty ControlPaddingWidthProperty = DependencyProperty.Register("ControlPaddingWidth", typeof(double), typeof(CropControl),
            new FrameworkPropertyMetadata(25.0) { 
                CoerceValueCallback = (o, value) => Math.Max((double)value, _minControlPaddingWidth),
                PropertyChangedCallback = (o, args) => ((CropControl)o).UpdateControlSizeRelated()
            });

        /// <summary>
        /// The pixel point GetCroppedImage cuts around. UpdateControlSizeRelated passes it back
        /// into InitImageTransform, so it survives a change in layout.
        /// </summary>
        public static readonly DependencyProperty CropCenterPointRelatedToImagePxProperty = DependencyProperty.Register("CropCenterPointRelatedToImagePx",
            typeof(System.Drawing.Point), typeof(CropControl), new FrameworkPropertyMetadata(new System.Drawing.Point()));

        /// <summary>
        /// Top-left corner of the crop in control coordinates. Every assignment in this class
        /// centres it in the control, so moves and rotations shift the image rather than the crop.
        /// </summary>
        public static readonly DependencyProperty CropLocationProperty = DependencyProperty.Register("CropLocation", typeof(Point), typeof(CropControl));

        /// <summary>
        /// Top-left corner of the crop relative to the image, in source pixels. It is passed to
        /// many helper calls as the current pixel placement of the crop.
        /// </summary>
        public static readonly DependencyProperty CropLocationInPixelProperty = DependencyProperty.Register("CropLocationInPixel",
            typeof(System.Drawing.Point), typeof(CropControl), new FrameworkPropertyMetadata(new System.Drawing.Point()));

        /// <summary>
        /// Top-left corner of the unrotated image in control coordinates. Moving, resizing and
        /// rotating all work by changing this value.
        /// </summary>
        public static readonly DependencyProperty ImageLocationProperty = DependencyProperty.Register("ImageLocation", typeof(Point), typeof(CropControl),
            new FrameworkPropertyMetadata(new Point()));

        public static readonly DependencyProperty IsGoldenRatioProperty = DependencyProperty.Register("IsGoldenRatio", typeof(bool), typeof(CropControl));

        /// <summary>
        /// True during a rotate-thumb drag or after SetIsRotating(true). While it is set,
        /// RotateImage limits growth to the crop size captured at the start of the rotation.
        /// </summary>
        public static readonly DependencyProperty IsRotatingProperty = DependencyProperty.Register("IsRotating", typeof(bool), typeof(CropControl));

        /// <summary>
        /// Lower bound that GetRotatedAngle clamps Angle to, in degrees. The default range is -45
        /// to 45.
        /// </summary>
        public static readonly DependencyProperty MinAngleProperty = DependencyProperty.Register("MinAngle", typeof(double), typeof(CropControl),
            new FrameworkPropertyMetadata(-45.0) {
                CoerceValueCallback = (o, value) =>
                {
                    var control = (CropControl)o;
                    // Each angle limit is coerced against the other's current value, so the order
                    // of setting matters. To move from -45..45 to 50..60, set MaxAngle first;
                    // otherwise MinAngle is clamped to 45.
                    return Math.Min((double)value, control.MaxAngle);
                }
            });

        /// <summary>
        /// Upper bound for Angle, coerced to be no less than MinAngle.
        /// </summary>
        public static readonly DependencyProperty MaxAngleProperty = DependencyProperty.Register("MaxAngle", typeof(double), typeof(CropControl),
            new FrameworkPropertyMetadata(45.0) {
                CoerceValueCallback = (o, value) =>
                {
                    var control = (CropControl)o;
                    return Math.Max((double)value, control.MinAngle);
                }
            });

        /// <summary>
        /// The accumulated image rotation in degrees, built from the deltas of Vector.AngleBetween.
        /// This property has no coercion, so the range is kept only by the clamping in
        /// GetRotatedAngle.
        /// </summary>
        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(CropControl),
            new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// The angle handed to GetCroppedImage and back into InitImageTransform when the layout is
        /// rebuilt.
        /// </summary>
        public static readonly DependencyProperty CropAngleProperty = DependencyProperty.Register("CropAngle", typeof(double), typeof(CropControl));

        /// <summary>
        /// Spacing of the vertical rotate-grid lines, coerced to at least 5. Setting 3 stores 5,
        /// and any change redraws the grid.
        /// </summary>
        public static readonly DependencyProperty RotateGridColumnWidthProperty = DependencyProperty.Register("RotateGridColumnWidth", typeof(double), 
            typeof(CropControl), new FrameworkPropertyMetadata(50.0)
            {
                CoerceValueCallback = (o, value) => (double)value < _minRotateGridColumnWidth ? (double)_minRotateGridColumnWidth : value,
                PropertyChangedCallback = (o, args) => ((CropControl)o).UpdateRotatingGridLines()
            });

        /// <summary>
        /// Spacing of the horizontal rotate-grid lines. It follows the same coercion and redraw
        /// rules as the column width.
        /// </summary>
        public static readonly DependencyProperty RotateGridRowHeightProperty = DependencyProperty.Register("RotateGridRowHeight", typeof(double), 
            typeof(CropControl), new FrameworkPropertyMetadata(50.0)
            {
                CoerceValueCallback = (o, value) => (double)value < _minRotateGridRowHeight ? (double)_minRotateGridRowHeight : value,
                PropertyChangedCallback = (o, args) => ((CropControl)o).UpdateRotatingGridLines()
            });

        /// <summary>
        /// Coerced to at least 5. It has no change callback, so a new value only affects whatever
        /// binds to it.
        /// </summary>
        public static readonly DependencyProperty RotateAreaWidthProperty = DependencyProperty.Register("RotateAreaWidth", typeof(double),
            typeof(CropControl), new FrameworkPropertyMetadata(100.0)
            {
                CoerceValueCallback = (o, value) => (double)value < _minRotateAreaWidth ? (double)_minRotateAreaWidth : value
            });

        /// <summary>
        /// Custom ratio width. NaN means no custom ratio, and UpdateCustomCropRatioWidthHeight sets
        /// it together with the height.
        /// </summary>
        public static readonly DependencyProperty CustomCropRatioWidthProperty = DependencyProperty.Register("CustomCropRatioWidth",
            typeof(double), typeof(CropControl), new FrameworkPropertyMetadata(double.NaN));

        /// <summary>
        /// Custom ratio height. It is NaN together with the width, or when a zero height was
        /// requested.
        /// </summary>
        public static readonly DependencyProperty CustomCropRatioHeightProperty = DependencyProperty.Register("CustomCropRatioHeight",
            typeof(double), typeof(CropControl), new FrameworkPropertyMetadata(double.NaN));

        /// <summary>
        /// Which thumb position is active during a resize or rotation. It is set at drag start and
        /// end through UpdateCurrentResizerPosition.
        /// </summary>
        public static readonly DependencyProperty CurrentResizeRotatePositionProperty = DependencyProperty.Register("CurrentResizeRotatePosition",
            typeof(PointPositionEnum), typeof(CropControl), new FrameworkPropertyMetadata(PointPositionEnum.None));

        /// <summary>
        /// Last pointer position relative to the control during a resize or rotate drag, refreshed
        /// on each drag event.
        /// </summary>
        public static readonly DependencyProperty CurrentResizeRotateMousePositionProperty = DependencyProperty.Register("CurrentResizeRotateMousePosition",
            typeof(Point), typeof(CropControl));

        /// <summary>
        /// Selects the grid-line thickness used in GetRotatingGridLine.
        /// </summary>
        public static readonly DependencyProperty ApplicationIDProperty = DependencyProperty.Register("ApplicationID",
            typeof(AppIDEnum), typeof(CropControl), new FrameworkPropertyMetadata(AppIDEnum.Aurora));

        /// <summary>
        /// When true, the crop ratio applies with width and height swapped. InvertCrop flips it,
        /// and InitRationInvert clears it whenever an image or ratio is set.
        /// </summary>
        public bool IsRatioInvert { get; set; } = false;
        /// <summary>
        /// Width-to-height ratio passed to the helper for Ratio_Custom. UpdateCropRatioRelated
        /// assigns it.
        /// </summary>
        public double CustomCropWidthToHeightRatio { get; set; }

        /// <summary>
        /// Lower bounds used by the coercion callbacks above.
        /// </summary>
        private const int _minRotateGridColumnWidth = 5;
        private const int _minRotateGridRowHeight = 5;
        private const int _minRotateAreaWidth = 5;
        private const double _minControlPaddingWidth = 5.0;
        /// <summary>
        /// Performs the geometry and unit conversions. It is created in the constructor through
        /// InitFields, before any handler can run.
        /// </summary>
        private CropHelper helper;
        /// <summary>
        /// The grid inside the ResizeThumb template that holds the rotate-grid lines. It is null
        /// until that template part has loaded.
        /// </summary>
        private Grid _gridRotating;
        /// <summary>
        /// Width-to-height ratio of the source pixels. It is 0 before the first image, so
        /// UpdateImageSize returns early until then, and it keeps its last value when the helper
        /// returns NaN.
        /// </summary>
        private double _imageWidthToHeightRatio;
        /// <summary>
        /// Width-to-height ratio of CropSize. It keeps its previous value when the helper returns
        /// NaN.
        /// </summary>
        private double _cropWidthToHeightRatio;
        /// <summary>
        /// The image rotation in screen units, composed from rotations about the crop centre.
        /// InitImageTransform resets it to identity, and UpdateImageTransform pushes it to the
        /// MoveThumb render transform.
        /// </summary>
        private Matrix _currentMatrix;
        /// <summary>
        /// Corner and inversion state for the current resize drag. It is created anew in
        /// ResizeThumb_DragStarted, and IsNeedInvert and InvertCrop use it during the drag.
        /// </summary>
        private TurnCrop _turnCrop;

        /// <summary>
        /// Rotation state: the crop size captured when a rotation starts, plus the last mouse
        /// vector during a rotate drag. Null means no rotation is in progress.
        /// </summary>
        private RotationImageInfo _rotationImageInfo;

        public CropControl()
        {
            InitializeComponent();

            InitFields();
        }

        public ICrop CropInterface
        {
            get { return (ICrop)GetValue(CropInterfaceProperty); }
            set { SetValue(CropInterfaceProperty, value); }
        }

        public BitmapSource Source
        {
            get { return (BitmapSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public Size ControlSize
        {
            get { return (Size)GetValue(ControlSizeProperty); }
            private set { SetValue(ControlSizeProperty, value); }
        }

        public Size ImageSize
        {
            get { return (Size)GetValue(ImageSizeProperty); }
            set { SetValue(ImageSizeProperty, value); }
        }

        public System.Drawing.Size ImageSizePx
        {
            get { return (System.Drawing.Size)GetValue(ImageSizePxProperty); }
            set { SetValue(ImageSizePxProperty, value); }
        }

        public Size CropSize
        {
            get { return (Size)GetValue(CropSizeProperty); }
            set { SetValue(CropSizeProperty, value); }
        }

        public int CropPixelHeight
        {
            get { return (int)GetValue(CropPixelHeightProperty); }
            set { SetValue(CropPixelHeightProperty, value); }
        }

        public int CropPixelWidth
        {
            get { return (int)GetValue(CropPixelWidthProperty); }
            set { SetValue(CropPixelWidthProperty, value); }
        }

        public CropRatioEnum CropRatio
        {
            get { return (CropRatioEnum)GetValue(CropRatioProperty); }
            set { SetValue(CropRatioProperty, value); }
        }

        public double PixelToUnitRatio
        {
            get { return (double)GetValue(PixelToUnitRatioProperty); }
            private set { SetValue(PixelToUnitRatioProperty, value); }
        }

        public double ControlPaddingWidth
        {
            get { return (double)GetValue(ControlPaddingWidthProperty); }
            set { SetValue(ControlPaddingWidthProperty, value); }
        }

        /// <summary>
        /// Center of the crop related to the image, before rotation
        /// </summary>
        public System.Drawing.Point CropCenterPointRelatedToImagePx
        {
            get { return (System.Drawing.Point)GetValue(CropCenterPointRelatedToImagePxProperty); }
            set { SetValue(CropCenterPointRelatedToImagePxProperty, value); }
        }

        public Point CropLocation
        {
            get { return (Point)GetValue(CropLocationProperty); }
            private set { SetValue(CropLocationProperty, value); }
        }

        public System.Drawing.Point CropLocationInPixel
        {
            get { return (System.Drawing.Point)GetValue(CropLocationInPixelProperty); }
            set { SetValue(CropLocationInPixelProperty, value); }
        }

        public Point ImageLocation
        {
            get { return (Point)GetValue(ImageLocationProperty); }
            set { SetValue(ImageLocationProperty, value); }
        }

        public bool IsGoldenRatio
        {
            get { return (bool)GetValue(IsGoldenRatioProperty); }
            set { SetValue(IsGoldenRatioProperty, value); }
        }

        public bool IsRotating
        {
            get { return (bool)GetValue(IsRotatingProperty); }
            set { SetValue(IsRotatingProperty, value); }
        }

        public double MinAngle
        {
            get { return (double)GetValue(MinAngleProperty); }
            set { SetValue(MinAngleProperty, value); }
        }

        public double MaxAngle
        {
            get { return (double)GetValue(MaxAngleProperty); }
            set { SetValue(MaxAngleProperty, value); }
        }

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        public double CropAngle
        {
            get { return (double)GetValue(CropAngleProperty); }
            set { SetValue(CropAngleProperty, value); }
        }

        public double RotateGridColumnWidth
        {
            get { return (double)GetValue(RotateGridColumnWidthProperty); }
            set { SetValue(RotateGridColumnWidthProperty, value); }
        }

        public double RotateGridRowHeight
        {
            get { return (double)GetValue(RotateGridRowHeightProperty); }
            set { SetValue(RotateGridRowHeightProperty, value); }
        }

        public double RotateAreaWidth
        {
            get { return (double)GetValue(RotateAreaWidthProperty); }
            set { SetValue(RotateAreaWidthProperty, value); }
        }

        public double CustomCropRatioWidth
        {
            get { return (double)GetValue(CustomCropRatioWidthProperty); }
            set { SetValue(CustomCropRatioWidthProperty, value); }
        }

        public double CustomCropRatioHeight
        {
            get { return (double)GetValue(CustomCropRatioHeightProperty); }
            set { SetValue(CustomCropRatioHeightProperty, value); }
        }

        public PointPositionEnum CurrentResizeRotatePosition
        {
            get { return (PointPositionEnum)GetValue(CurrentResizeRotatePositionProperty); }
            set { SetValue(CurrentResizeRotatePositionProperty, value); }
        }

        public Point CurrentResizeRotateMousePosition
        {
            get { return (Point)GetValue(CurrentResizeRotateMousePositionProperty); }
            set { SetValue(CurrentResizeRotateMousePositionProperty, value); }
        }

        public AppIDEnum ApplicationID
        {
            get { return (AppIDEnum)GetValue(ApplicationIDProperty); }
            set { SetValue(ApplicationIDProperty, value); }
        }

        #region Event methods

        private void CropControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The control publishes itself as its ICrop through a binding. SetCurrentValue keeps
            // any binding on CropInterface in place.
            this.SetCurrentValue(CropInterfaceProperty, this);
        }


        /// <summary>
        /// Any change in the control's size rebuilds the image fit and the crop from their pixel
        /// values.
        /// </summary>
        private void CropControl_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateControlSizeRelated();
        }

        private void GridLinesRotating_Loaded(object sender, RoutedEventArgs e)
        {
            // The grid lives in the ResizeThumb template. Until it loads, _gridRotating is null
            // and grid updates return early.
            _gridRotating = ResizeThumb.Template.FindName("GridLinesRotating", ResizeThumb) as Grid;
            UpdateRotatingGridLines();
        }

        private void MoveThumb_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // ImageSize drives the MoveThumb size, so the crop center in pixels is recomputed
            // after it changes.
            UpdateCropCenterPointRelatedToImage();
        }

        /// <summary>
        /// The drag delta is a request to move the image. MoveImage lets the helper decide how far
        /// the image can actually go.
        /// </summary>
        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var eventPoint = new Point(e.HorizontalChange, e.VerticalChange);
            MoveImage(eventPoint);
        }

        /// <summary>
        /// Captures the crop size as the growth limit and the first vector from the control centre
        /// to the pointer, which later DragDelta calls measure their angle against.
        /// </summary>
        private void RotateThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            var thumb = (FrameworkElement)sender;
            // The control centre serves as the pivot because the crop is centred in the control.
            var controlCenterPoint = new Point(ControlSize.Width / 2, ControlSize.Height / 2);
            var cropCenter = GetCropCenterPointRelatedToImage(new Matrix(), ControlSize, ImageLocation);

            _rotationImageInfo = InitRotationImageInfo(cropCenter);

            var mousePoint = Mouse.GetPosition(RootCanvas);
            _rotationImageInfo.NextVector = Point.Subtract(mousePoint, controlCenterPoint);

            // IsRotating is set before the position update, so the rotate position is reported
            // inverted.
            IsRotating = true;

            UpdateCurrentResizerPosition(thumb);
            UpdateCurrentResizeRotateMousePosition();
        }

        private void RotateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // The pivot is computed again on each delta, so the rotation still follows the pointer
            // if the control resizes during the drag.
            var controlCenterPoint = new Point(ControlSize.Width / 2, ControlSize.Height / 2);

            var mousePoint = Mouse.GetPosition(RootCanvas);
            Vector _nextVector = Point.Subtract(mousePoint, controlCenterPoint);

            // The mouse angle is applied as is, so turning the pointer 10 degrees around the control
            // center rotates the image 10 degrees. Vector.AngleBetween is signed, so the direction
            // follows the drag.
            double angle = Vector.AngleBetween(_rotationImageInfo.NextVector, _nextVector);
            // Only the change since the previous DragDelta is applied; storing the latest vector
            // keeps each step incremental.
            _rotationImageInfo.NextVector = _nextVector;

            var deltaAngle = angle;
            RotateImage(deltaAngle);
            UpdateCurrentResizeRotateMousePosition();
        }

        /// <summary>
        /// Clearing the rotation info makes later RotateImage calls fall back to the current
        /// CropSize as their limit.
        /// </summary>
        private void RotateThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            IsRotating = false;
            _rotationImageInfo = null;

            UpdateCurrentResizerPosition(null);
        }

        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = (FrameworkElement)sender;
            var eventPoint = new Point(e.HorizontalChange, e.VerticalChange);

            // When the drag crosses into the other orientation, the crop is inverted instead of
            // resized for this delta.
            if(IsNeedInvert(Mouse.GetPosition(this)))
            {
                // After the swap, TurnCrop is given the new crop rectangle so the drag continues
                // from the inverted shape.
                InvertCrop();
                SetNewCursorPosition(thumb.HorizontalAlignment, thumb.VerticalAlignment);
            }
            else
                ResizeCrop(eventPoint, thumb.HorizontalAlignment, thumb.VerticalAlignment);

            // Marking the event handled stops ancestors from also acting on the same DragDelta.
            e.Handled = true;

            UpdateCurrentResizeRotateMousePosition();
        }

        /// <summary>
        /// TurnCrop records which corner is dragged, derived from the thumb's alignments, along
        /// with the current inversion and pixel ratio. IsNeedInvert relies on this state for the
        /// rest of the drag.
        /// </summary>
        private void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            var thumb = (FrameworkElement)sender;
            var pointResize = TurnCrop.ResizingCropCorner(thumb.HorizontalAlignment, thumb.VerticalAlignment);

            _turnCrop = new TurnCrop(IsRatioInvert, pointResize, PixelToUnitRatio);

            UpdateCurrentResizerPosition(thumb);
            UpdateCurrentResizeRotateMousePosition();
        }

        /// <summary>
        /// The grid is redrawn once at the end of the drag, covering size changes that did not pass
        /// through UpdateCropSizeRelated.
        /// </summary>
        private void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            UpdateRotatingGridLines();
            UpdateCurrentResizerPosition(null);
        }

        #endregion


        #region Initialization methods

        private void InitFields()
        {
            helper = new CropHelper();
        }

        /// <summary>
        /// The captured CropSize becomes the largest size a crop may grow back to while rotating.
        /// </summary>
        private RotationImageInfo InitRotationImageInfo(Point center)
        {
            return new RotationImageInfo 
            {
                InitialRotatingCropSize = this.CropSize
            };
        }

        /// <summary>
        /// Resets the image's render transform to identity without touching _currentMatrix.
        /// </summary>
        private void InitImageTransform()
        {
            UpdateImageTransform(new Matrix());
        }

        /// <summary>
        /// Builds one line across the crop: a vertical line at x = offset spanning the crop height,
        /// or a horizontal line at y = offset spanning the width. It is white, half transparent and
        /// excluded from hit testing, so it never blocks a thumb drag.
        /// </summary>
        static private UIElement GetRotatingGridLine(double offset, bool isVertical, Size cropSize, AppIDEnum app)
        {
            // One ApplicationID value draws thicker grid lines.
            return new Line
            {
                Stroke = new SolidColorBrush(Colors.White),
                IsHitTestVisible = false,
                StrokeThickness = app == AppIDEnum.Luminar ? 2 : 1,
                Opacity = 0.5,
                X1 = isVertical ? offset : 0,
                X2 = isVertical ? offset : cropSize.Width,
                Y1 = isVertical ? 0 : offset,
                Y2 = isVertical ? cropSize.Height : offset
            };
        }

        #endregion


        #region UpdateValue methods

        /// <summary>
        /// Does nothing if MoveThumb's RenderTransform is not a MatrixTransform.
        /// </summary>
        private void UpdateImageTransform(Matrix matrix)
        {
            MatrixTransform imageTransform = this.MoveThumb.RenderTransform as MatrixTransform;
            if (imageTransform != null)
                imageTransform.Matrix = matrix;
        }

        /// <summary>
        /// Rebuilds every line from CropSize and the grid spacing, so it must run after each crop
        /// size change and each spacing change.
        /// </summary>
        private void UpdateRotatingGridLines()
        {
            if (_gridRotating == null)
                return;

            // Clearing first stops the lines from piling up across redraws.
            _gridRotating.Children.Clear();

            // A row or column count is the number of whole cells plus two. The leftover is split
            // evenly before the first line and after the last. Example: width 230 and column 50
            // give 4 + 2 = 6 lines at 15, 65, 115, 165, 215 and 230.
            int columnsCount = (int)((CropSize.Width - (CropSize.Width % RotateGridColumnWidth)) / RotateGridColumnWidth) + 2;
            int rowsCount = (int)((CropSize.Height - (CropSize.Height % RotateGridRowHeight)) / RotateGridRowHeight) + 2;

            double columnResidue = (CropSize.Width % RotateGridColumnWidth) / 2;
            double rowResidue = (CropSize.Height % RotateGridRowHeight) / 2;

            double x = 0;
            double y = 0;

            for (int rowIndex = 0; rowIndex < rowsCount; rowIndex++)
            {
                // Rows follow the same scheme as the columns. For example, height 120 and row 50
                // give a residue of 10 and four lines, at 10, 60, 110 and 120.
                var dividerOffset = (rowIndex == 0 || rowIndex == (rowsCount - 1)) ? rowResidue : RotateGridRowHeight;
                y += dividerOffset;
                _gridRotating.Children.Add(GetRotatingGridLine(y, false, CropSize, ApplicationID));
            }

            for (int columnIndex = 0; columnIndex < columnsCount; columnIndex++)
            {
                var dividerOffset = (columnIndex == 0 || columnIndex == (columnsCount - 1)) ? columnResidue : RotateGridColumnWidth;
                x += dividerOffset;
                _gridRotating.Children.Add(GetRotatingGridLine(x, true, CropSize, ApplicationID));
            }
        }

        /// <summary>
        /// Maps the control centre, which is the crop centre, through the image matrix with the
        /// ImageLocation offset. This gives the crop centre in unrotated image units, which are
        /// then converted to pixels.
        /// </summary>
        private void UpdateCropCenterPointRelatedToImage()
        {
            Matrix imageMatrix = MatrixHelper.GetImageTransformMatrix(_currentMatrix);
            var controlCenter = new Point(ControlSize.Width / 2, ControlSize.Height / 2);
            var cropCenter = MatrixHelper.GetTransformedPointWithOffset(imageMatrix, controlCenter, ImageLocation);
            CropCenterPointRelatedToImagePx = new System.Drawing.Point
            {
                X = helper.ConvertScreenUnitsToPixels(cropCenter.X, PixelToUnitRatio),
                Y = helper.ConvertScreenUnitsToPixels(cropCenter.Y, PixelToUnitRatio)
            };

            // The pixel corner is the centre minus half the crop. For example, a centre at (300,
            // 200) units with a 100 × 80 crop gives a corner at (250, 160) units before
            // conversion.
            CropLocationInPixel = new System.Drawing.Point
            {
                X = helper.ConvertScreenUnitsToPixels(cropCenter.X - CropSize.Width / 2, PixelToUnitRatio),
                Y = helper.ConvertScreenUnitsToPixels(cropCenter.Y - CropSize.Height / 2, PixelToUnitRatio)
            };
        }

        /// <summary>
        /// Converts the pixel crop to screen units. PixelToUnitRatio must already match the current
        /// image size.
        /// </summary>
        private void UpdateCropSizeFromPixels()
        {
            CropSize = new Size
            {
                Width = helper.ConvertPixelsToScreenUnits(CropPixelWidth, PixelToUnitRatio),
                Height = helper.ConvertPixelsToScreenUnits(CropPixelHeight, PixelToUnitRatio)
            };
        }

        /// <summary>
        /// The reverse of UpdateCropSizeFromPixels, with snapping to the image edges.
        /// </summary>
        private void UpdateCropPixelSizeFromScreen()
        {
            var newCropSize = new Size(CropSize.Width, CropSize.Height);

            var cropPixelWidth = helper.ConvertScreenUnitsToPixels(newCropSize.Width, PixelToUnitRatio);
            var cropPixelHeight = helper.ConvertScreenUnitsToPixels(newCropSize.Height, PixelToUnitRatio);

            // A conversion within Math.Round(PixelToUnitRatio) pixels of the image edge snaps to
            // the full image size. Example: with a ratio of 3.4 and an image 4000 px wide, 3997
            // becomes 4000.
            CropPixelWidth = cropPixelWidth >= ImageSizePx.Width - Math.Round(PixelToUnitRatio) ? ImageSizePx.Width : cropPixelWidth;
            CropPixelHeight = cropPixelHeight >= ImageSizePx.Height - Math.Round(PixelToUnitRatio) ? ImageSizePx.Height : cropPixelHeight;
        }

        /// <summary>
        /// Fits the image into the control less the padding and then refreshes PixelToUnitRatio,
        /// which depends on the new ImageSize.
        /// </summary>
        private void UpdateImageSize()
        {
            if (_imageWidthToHeightRatio <= 0)
                return;

            var idealRect = helper.GetInscribedRect(ControlSize, ControlPaddingWidth, _imageWidthToHeightRatio);
            ImageSize = new Size(idealRect.Width, idealRect.Height);

            UpdatePixelToUnitRatio();
        }

        private void UpdatePixelToUnitRatio()
        {
            var newPixelToUnitRatio = helper.GetPixelToUnitRatio(ImageSizePx, ImageSize);
            // A NaN from the helper keeps the previous ratio.
            PixelToUnitRatio = double.IsNaN(newPixelToUnitRatio) ? PixelToUnitRatio : newPixelToUnitRatio;
        }

        /// <summary>
        /// Stores the source pixel size. SetImageData calls it first so that every later step can
        /// use ImageSizePx.
        /// </summary>
        private void UpdateImageSizePx(System.Drawing.Size sourcePixelSize)
        {
            // A null Source gives a zero pixel size. The aspect ratio update then keeps its
            // previous value, because the helper returns NaN.
            ImageSizePx = Source == null ? new System.Drawing.Size(0, 0) : new System.Drawing.Size(sourcePixelSize.Width, sourcePixelSize.Height);
        }

        /// <summary>
        /// Recomputed from ImageSizePx. The fitted image size and every inscribed rect depend on
        /// this ratio.
        /// </summary>
        private void UpdateImageWidthToHeightRatio()
        {
            var newRatio = helper.GetWidthToHeightRatio(ImageSizePx);
            _imageWidthToHeightRatio = double.IsNaN(newRatio) ? _imageWidthToHeightRatio : newRatio;          
        }

        private void UpdateCropWidthToHeightRatio()
        {
            var newRatio = helper.GetWidthToHeightRatio(CropSize);
            _cropWidthToHeightRatio = double.IsNaN(newRatio) ? _cropWidthToHeightRatio : newRatio;
        }

        /// <summary>
        /// Copies the laid-out size. Before the first layout, ActualWidth and ActualHeight are 0.
        /// </summary>
        private void UpdateControlSize()
        {
            this.ControlSize = new Size(this.ActualWidth, this.ActualHeight);
        }

        /// <summary>
        /// Centres the crop in the control, then recomputes its pixel centre and corner against the
        /// image.
        /// </summary>
        private void UpdateCropLocation()
        {
            this.CropLocation = helper.GetCenteredLocation(CropSize, ControlSize);
            UpdateCropCenterPointRelatedToImage();
        }

        /// <summary>
        /// While rotating, the inverse of the thumb's position is reported, and a null thumb is
        /// passed at drag end.
        /// </summary>
        private void UpdateCurrentResizerPosition(FrameworkElement thumb)
        {
            CurrentResizeRotatePosition = this.IsRotating ? 
                                            PointPositionEnumExtensions.GetInverse(helper.GetElementPosition(thumb)) : 
                                            helper.GetElementPosition(thumb);
        }

        private void UpdateCurrentResizeRotateMousePosition()
        {
            CurrentResizeRotateMousePosition = Mouse.GetPosition(this);
        }

        /// <summary>
        /// Stores the custom ratio pair that UpdateCropRatioRelated later reads.
        /// </summary>
        private void UpdateCustomCropRatioWidthHeight(double customRatioWidth, double customRatioHeight)
        {
            // NaN or a zero height clears both custom values to NaN.
            if(double.IsNaN(customRatioWidth) || double.IsNaN(customRatioHeight) || customRatioHeight == 0)
            {
                CustomCropRatioWidth = double.NaN;
                CustomCropRatioHeight = double.NaN;
                return;
            }

            // For example, 16 and 9 give a ratio of about 1.778.
            var widthToHeightRatio = customRatioWidth / customRatioHeight;

            var minimal = helper.GetMinCropRatio(CropSize);
            var maximal = helper.GetMaxCropRatio(CropSize);

            // The custom ratio is clamped to the range the helper allows for the current crop
            // size.
            var newWidthToHeightRatio = Math.Max(widthToHeightRatio, minimal);
            newWidthToHeightRatio = Math.Min(newWidthToHeightRatio, maximal);

            // An unclamped request keeps the caller's own pair, so 16 : 9 stays 16 : 9 rather than
            // being normalized.
            if (newWidthToHeightRatio == widthToHeightRatio)
            {
                
                this.CustomCropRatioWidth = customRatioWidth;
                this.CustomCropRatioHeight = customRatioHeight;
            }
            else
            {
                // A clamped ratio is stored as a normalized pair. For a landscape image the height
                // is 1 and the width is rounded to 3 decimals, so 2.34567 becomes 2.346 : 1.
                // Otherwise the width is 1 and the height is the unrounded 1 / ratio.
                if(_imageWidthToHeightRatio > 1.0)
                {
                    CustomCropRatioHeight = 1.0;
                    CustomCropRatioWidth = Math.Round(newWidthToHeightRatio, 3);
                }
                else
                {
                    CustomCropRatioWidth = 1.0;
                    // For example, a clamped ratio of 0.75 gives 1 : 1.333.
                    CustomCropRatioHeight = CustomCropRatioWidth / newWidthToHeightRatio;
                }
            }
        }

        /// <summary>
        /// Keeps the image placed relative to the inscribed rect when sizes change, or centres it
        /// on a first layout.
        /// </summary>
        private void UpdateImageLocation(Size oldControlSize, Size oldImageSize)
        {            
            // Any zero old size counts as a first layout, and the image is simply centered.
            if(oldControlSize.Width <= 0 || oldControlSize.Height <= 0 || oldImageSize.Width <= 0 || oldImageSize.Height <= 0)
            {
                ImageLocation = helper.GetCenteredLocation(ImageSize, ControlSize);
                return;
            }

            // The image offset from the inscribed rect is scaled by the height change. Example:
            // old height 200 and new height 400 give coef 2, so an image 10 units left of the old
            // rect ends up 20 units left of the new rect.
            var coef = ImageSize.Height / oldImageSize.Height;
            var oldRect = helper.GetInscribedRect(oldControlSize, ControlPaddingWidth, _imageWidthToHeightRatio);
            var newRect = helper.GetInscribedRect(ControlSize, ControlPaddingWidth, _imageWidthToHeightRatio);

            var imageLocationVector = new Point(oldRect.X - ImageLocation.X, oldRect.Y - ImageLocation.Y);
            var newImageLocationVector = new Point(imageLocationVector.X * coef, imageLocationVector.Y * coef);
            ImageLocation = new Point(newRect.X - newImageLocationVector.X, newRect.Y - newImageLocationVector.Y);
        }

        /// <summary>
        /// Places the image so that the given source pixel sits under the crop centre. For example,
        /// an inscribed rect at (25, 25), ImageSize 400 × 300 and a centre converted to (100, 150)
        /// with no rotation give ImageLocation (125, 25). Point 100 then lands at x 225, the middle
        /// of the rect. It returns early while no image has been fitted.
        /// </summary>
        private void UpdateCropCenter(System.Drawing.Point cropCenter)
        {
            if (ImageSize.Height <= 0)
                return;

            var inscribedRect = helper.GetInscribedRect(ControlSize, ControlPaddingWidth, _imageWidthToHeightRatio);

            var cropCenterPoint = new Point()
            {
                X = helper.ConvertPixelsToScreenUnits(cropCenter.X, PixelToUnitRatio),
                Y = helper.ConvertPixelsToScreenUnits(cropCenter.Y, PixelToUnitRatio)
            };

            // The pixel center is mapped through the current rotation before the image is placed.
            // This puts that pixel where the middle of the inscribed rect is.
            cropCenterPoint = MatrixHelper.GetTransformedPoint(_currentMatrix, cropCenterPoint);

            this.ImageLocation = new Point
            {
                X =                 inscribedRect.X + (ImageSize.Width / 2 - cropCenterPoint.X),
                Y =                 inscribedRect.Y + (ImageSize.Height / 2 - cropCenterPoint.Y)
            };

            this.CropLocation = helper.GetCenteredLocation(CropSize, ControlSize);

            CropCenterPointRelatedToImagePx = cropCenter;

            // Here the pixel corner is the unrotated offset of the crop from the image.
            this.CropLocationInPixel = new System.Drawing.Point
            {
                X = helper.ConvertScreenUnitsToPixels(CropLocation.X - ImageLocation.X, PixelToUnitRatio),
                Y = helper.ConvertScreenUnitsToPixels(CropLocation.Y - ImageLocation.Y, PixelToUnitRatio)
            };
        }

        /// <summary>
        /// The requested size is first adjusted for ratio and inversion. It is then reached in
        /// steps, because each ResizeCrop call may be limited by the image. For the Right edge a
        /// positive change grows the crop; for the Top and Left edges a positive change shrinks it.
        /// </summary>
        private void UpdateCropPixelWidthHeight(int width, int height)
        {
            // These initial values only give the variables their type, because
            // GetInvertNewCropSize overwrites both through its out parameters.
            var cropPixelWidth = width;
            var cropPixelHeight = height;
            helper.GetInvertNewCropSize(ImageSizePx, width, height, CropRatio, IsRatioInvert, _imageWidthToHeightRatio, CustomCropWidthToHeightRatio, out cropPixelWidth, out cropPixelHeight);

            var newWidth = helper.ConvertPixelsToScreenUnits(cropPixelWidth, PixelToUnitRatio);
            var newHeight = helper.ConvertPixelsToScreenUnits(cropPixelHeight, PixelToUnitRatio);

            // The signs follow the edge conventions. For example, a crop 200 units tall that
            // should become 150 gives a height difference of 50, which moves the top edge down by
            // 50.
            var widthDifference = newWidth - CropSize.Width;
            var heightDifference = CropSize.Height - newHeight;

            ResizeCrop(new Point(widthDifference, heightDifference), HorizontalAlignment.Right, VerticalAlignment.Top);

            // Any width the right edge could not reach is taken from the left edge instead.
            var toLeftCropWidthDifference = CropSize.Width - newWidth;
            if(Math.Abs(toLeftCropWidthDifference) > 0)
                ResizeCrop(new Point(toLeftCropWidthDifference, 0), HorizontalAlignment.Left, VerticalAlignment.Stretch);

            // Any height the top edge could not reach is taken from the bottom edge instead.
            var toBottomCropHeightDifference = newHeight - CropSize.Height;
            if (Math.Abs(toBottomCropHeightDifference) > 0)
                ResizeCrop(new Point(0, toBottomCropHeightDifference), HorizontalAlignment.Stretch, VerticalAlignment.Bottom);            
        }

        /// <summary>
        /// Widens or narrows the crop with the right edge first and then the left. For example, to
        /// go from 200 to 300 units when the right edge can only reach 260, the remaining -40 goes
        /// to the left edge, where a negative change grows the crop.
        /// </summary>
        private void UpdateCropPixelWidth(int width)
        {
            var newWidth = helper.ConvertPixelsToScreenUnits(width, PixelToUnitRatio);

            var difference = newWidth - CropSize.Width;

            ResizeCrop(new Point(difference, 0), HorizontalAlignment.Right, VerticalAlignment.Stretch);

            var toLeftCropWidthDifference = CropSize.Width - newWidth;
            if (Math.Abs(toLeftCropWidthDifference) > 0)
                ResizeCrop(new Point(toLeftCropWidthDifference, 0), HorizontalAlignment.Left, VerticalAlignment.Stretch);
        }

        /// <summary>
        /// Moves the top edge first, then sends any height it could not reach to the bottom edge,
        /// where a positive change grows the crop.
        /// </summary>
        private void UpdateCropPixelHeight(int height)
        {
            var newHeight = helper.ConvertPixelsToScreenUnits(height, PixelToUnitRatio);

            var difference = CropSize.Height - newHeight;

            ResizeCrop(new Point(0, difference), HorizontalAlignment.Stretch, VerticalAlignment.Top);

            var toBottomCropHeightDifference = newHeight - CropSize.Height;
            if (Math.Abs(toBottomCropHeightDifference) > 0)
                ResizeCrop(new Point(0, toBottomCropHeightDifference), HorizontalAlignment.Stretch, VerticalAlignment.Bottom);
        }

        /// <summary>
        /// Runs when the control's size or its padding changes.
        /// </summary>
        private void UpdateControlSizeRelated()
        {
            UpdateControlSize();
            UpdateImageSize();
            // Rebuilding from the stored pixel crop, angle and center keeps the crop fixed in
            // image pixels when the control or its padding changes size.
            InitImageTransform(new System.Drawing.Size(CropPixelWidth, CropPixelHeight), CropAngle, CropCenterPointRelatedToImagePx);
        }

        /// <summary>
        /// Must follow every CropSize change. It refreshes the crop ratio and pixel size,
        /// re-centres the crop, recomputes its pixel centre and redraws the grid.
        /// </summary>
        private void UpdateCropSizeRelated()
        {
            UpdateCropWidthToHeightRatio();
            UpdateCropPixelSizeFromScreen();
            UpdateCropLocation();
            UpdateRotatingGridLines();
        }

        /// <summary>
        /// Applies the current CropRatio. It settles the custom ratio, then for any ratio other
        /// than free it rebuilds the transform around a small crop of that ratio and lets the
        /// helper grow it.
        /// </summary>
        private void UpdateCropRatioRelated()
        {
            if (CropRatio == CropRatioEnum.Ratio_Custom)
            {
                // Without a usable custom width and height, the current crop shape becomes the
                // custom ratio.
                CustomCropWidthToHeightRatio = double.IsNaN(CustomCropRatioWidth) || double.IsNaN(CustomCropRatioHeight) || CustomCropRatioHeight <= 0 ?
                                                helper.GetWidthToHeightRatio(CropSize) :
                                                CustomCropRatioWidth / CustomCropRatioHeight;

                UpdateCropWidthToHeightRatio();
            }
            else
                UpdateCustomCropRatioWidthHeight(double.NaN, double.NaN);

            if (CropRatio == CropRatioEnum.Ratio_Free)
                return;

            // The width-to-height factor for the chosen ratio, taking the image ratio, custom
            // ratio and inversion into account.
            double ratio = helper.GetRatioCoefficient(CropRatio, _imageWidthToHeightRatio, CustomCropWidthToHeightRatio, IsRatioInvert);

            // A preset starts from a crop 100 screen units tall, converted to pixels, with the
            // width scaled by the ratio and truncated. Example: 250 px at a ratio of 1.5 gives 375
            // × 250. TryIncreaseCropSize then grows it.
            var size = new System.Drawing.Size
            {
                Width = (int)(helper.ConvertScreenUnitsToPixels(100, PixelToUnitRatio) * ratio),
                Height = helper.ConvertScreenUnitsToPixels(100, PixelToUnitRatio)
            };

            // The image's middle pixel, using integer division. For example, a width of 4001 gives
            // 2000.
            var centerPoint = new System.Drawing.Point
            {
                X = ImageSizePx.Width / 2,
                Y = ImageSizePx.Height / 2
            };

            // A rect of the chosen ratio fitted into ImageSize with zero padding. It serves as the
            // size limit for TryIncreaseCropSize.
            var newImageSize = helper.GetInscribedRect(ImageSize, 0, ratio).Size;

            // Passing -Angle keeps the current rotation; the crop center resets to the image
            // middle.
            InitImageTransform(size, -Angle, centerPoint);

            var newImageLocation = helper.GetCenteredLocation(ImageSize, ControlSize);

            var newCropSize = helper.TryIncreaseCropSize(_currentMatrix, newImageSize, CropRatio, IsRatioInvert, CustomCropWidthToHeightRatio, ControlSize, Angle, 
                                                            CropSize, new Rect(ImageLocation, ImageSize), ImageSizePx, out newImageLocation,
                                                            PixelToUnitRatio, CropLocationInPixel, CropPixelWidth, CropPixelHeight);

            // The image location and the derived values are updated only when the helper actually
            // changed the crop size.
            if (!this.CropSize.Equals(newCropSize))
            {
                this.ImageLocation = newImageLocation;
                this.CropSize = newCropSize;
                UpdateCropSizeRelated();
            }
        }

        /// <summary>
        /// Applies a matrix to the image and refreshes everything that depends on the angle and the
        /// crop centre.
        /// </summary>
        private void UpdateImageAngleRelated(Matrix matrix)
        {
            UpdateImageTransform(matrix);
            // CropAngle is always the negation of the image Angle. InitImageTransform reverses
            // this with Angle = -cropAngle.
            CropAngle = -Angle;
            UpdateCropCenterPointRelatedToImage();
        }

        #endregion


        #region MainFunctional

        /// <summary>
        /// Every call in this class passes an identity matrix, so only controlSize and
        /// imageLocation shape the result. That result is the pivot used for rotations.
        /// </summary>
        public Point GetCropCenterPointRelatedToImage(Matrix matrix, Size controlSize, Point imageLocation)
        {
            var controlCenterPoint = new Point(controlSize.Width / 2, controlSize.Height / 2);
            return MatrixHelper.GetTransformedPoint(MatrixHelper.GetTransformMatrix(matrix, imageLocation), controlCenterPoint);
        }

        /// <summary>
        /// Rotates by deltaAngle within the angle limits, adjusting the crop size and image
        /// location when needed, and applies whatever changed.
        /// </summary>
        private void RotateImage(double deltaAngle)
        {
            // While rotating, the crop size from the start of the rotation is passed as the
            // maximum, so a crop that shrank to fit can grow back toward it. Without rotation
            // info, the current crop size is used.
            var cropSize = this.IsRotating && _rotationImageInfo != null ? _rotationImageInfo.InitialRotatingCropSize : CropSize;
            Point newImageLocation = ImageLocation;
            Size newCropSize = CropSize;
            // The old angle is read before GetRotatedAngle runs, because the stepping path changes
            // Angle while it works.
            double oldAngle = Angle;
            double newAngle = GetRotatedAngle(_currentMatrix, deltaAngle, MinAngle, MaxAngle, cropSize, 
                                                CropRatio, IsRatioInvert, ControlSize, Angle, new Rect(CropLocation, CropSize), 
                                                new Rect(ImageLocation, ImageSize), ImageSizePx, out newCropSize, out newImageLocation, PixelToUnitRatio);

            // GetRotatedAngle may already have stepped Angle and _currentMatrix itself through
            // RotateImageResizeCrop. In that case the returned angle equals Angle, and this block
            // is skipped so the rotation is not applied twice.
            if(newAngle != Angle)
            {
                Angle = newAngle;
                var cropCenter = GetCropCenterPointRelatedToImage(new Matrix(), ControlSize, ImageLocation);
                _currentMatrix = MatrixHelper.RotateMatrixTransform(_currentMatrix, newAngle - oldAngle, cropCenter);

                UpdateImageAngleRelated(_currentMatrix);
            }

            if (!ImageLocation.Equals(newImageLocation))
            {
                ImageLocation = newImageLocation;
                UpdateCropCenterPointRelatedToImage();
            }

            if (!CropSize.Equals(newCropSize))
            {
                CropSize = newCropSize;
                UpdateCropSizeRelated();
            }
        }

        /// <summary>
        /// Clamps the new angle, tries the rotation on a trial matrix and picks the path from that
        /// test. For example, Angle 40 with a delta of 10 and a MaxAngle of 45 gives 45. If the
        /// clamp leaves the angle unchanged, the current crop size and image location come back as
        /// they are.
        /// </summary>
        public double GetRotatedAngle(Matrix currentMatrix, double deltaAngle, double minAngle, double maxAngle, Size maxCropSize, CropRatioEnum cropRatio,
                                        bool isRatioInvert, Size controlSize, 
                                        double angle, Rect cropRect, Rect imageRect, System.Drawing.Size imagePixelSize, out Size newCropSize, out Point newImageLocation,
                                        double pixelToUnitRatio)
        {
            double oldAngle = angle;
            newCropSize = cropRect.Size;
            newImageLocation = imageRect.Location;

            double newAngle = angle + deltaAngle;

            if (newAngle > maxAngle)
                newAngle = maxAngle;

            if (newAngle < minAngle)
                newAngle = minAngle;

            if (newAngle == oldAngle)
                return oldAngle;

            // Matrix is a value type, so the trial rotation does not touch _currentMatrix.
            var matrix = MatrixHelper.CopyMatrixTransform(currentMatrix);

            var cropCenter = GetCropCenterPointRelatedToImage(new Matrix(), controlSize, imageRect.Location);
            matrix = MatrixHelper.RotateMatrixTransform(matrix, newAngle - oldAngle, cropCenter);

            // If any crop corner would fall outside the rotated image, the rotation is walked in
            // small steps, adjusting crop and image along the way.
            if (helper.GetIntersectedPoints(matrix, cropRect, imagePixelSize, newImageLocation, pixelToUnitRatio) != RectPointEnum.None)
                return RotateImageResizeCrop(newAngle, oldAngle, maxCropSize, cropRect, imageRect, out newCropSize, out newImageLocation);

            // Otherwise the whole delta is accepted, and the crop may grow back toward maxCropSize
            // at the new angle.
            newCropSize = helper.TryIncreaseCropSize(matrix, maxCropSize, cropRatio, isRatioInvert, CustomCropWidthToHeightRatio, controlSize, newAngle,
                                                        newCropSize, imageRect, imagePixelSize, out newImageLocation,
                                                        pixelToUnitRatio, CropLocationInPixel, CropPixelWidth, CropPixelHeight);

            return newAngle;
        }

        /// <summary>
        /// Walks from oldAngle toward newAngle in small steps, letting the helper move the image or
        /// shrink the crop after each one. It returns the last angle that could be kept.
        /// </summary>
        private double RotateImageResizeCrop(double newAngle, double oldAngle, Size maxCropSize, Rect cropRect, Rect imageRect, out Size newCropSize, out Point newImageLocation)
        {
            newCropSize = cropRect.Size;
            newImageLocation = imageRect.Location;

            var workingAngle = oldAngle;
            // Steps are a fifth of the tuning step, and the sign follows the requested direction.
            // The loop stops once another step would reach or pass newAngle, so the result can
            // fall short of newAngle by up to one step. A zero step skips the loop.
            var angleDelta = helper.GetTuningStepDefault(newAngle - oldAngle) * 0.2;

            // Snapshot of the crop state that the helper reads and adjusts. Its matrix is
            // refreshed on every step.
            CropData cropData = new CropData(_currentMatrix, this);

            while ((angleDelta > 0 && (workingAngle + angleDelta) < newAngle) ||
                    (angleDelta < 0 && (workingAngle + angleDelta) > newAngle))
            {
                var cropCenter = GetCropCenterPointRelatedToImage(new Matrix(), ControlSize, newImageLocation);

                workingAngle += angleDelta;
                // Angle and _currentMatrix are changed in place on every step, so each resize
                // check sees the image as it is actually rotated.
                this.Angle = workingAngle;
                _currentMatrix = MatrixHelper.RotateMatrixTransform(_currentMatrix, angleDelta, cropCenter);

                UpdateImageAngleRelated(_currentMatrix);

                cropData.CurrentMatrix = _currentMatrix;

                // The helper may move the image or resize the crop within maxCropSize. Its results
                // are read back from cropData even when it reports failure.
                var isOkay = helper.MoveImageResizeCropOnRotate(cropData, oldAngle, newAngle, maxCropSize, ImageSizePx, 
                                                                CropLocationInPixel, CropPixelWidth, CropPixelHeight);

                newCropSize = cropData.CropSize;
                newImageLocation = cropData.ImageLocation;

                // If the image cannot be moved and the crop cannot be resized to stay covered, the
                // last step is undone and the previous angle is kept.
                if (!isOkay)
                {
                    this.Angle = workingAngle - angleDelta;
                    _currentMatrix = MatrixHelper.RotateMatrixTransform(_currentMatrix, -angleDelta, cropCenter);
                    UpdateImageAngleRelated(_currentMatrix);
                    return Angle;
                }
            }

            // For example, going from 10 toward 10.5 with steps of 0.2 stops at 10.4, because
            // another step would pass 10.5.
            return Angle;
        }

        /// <summary>
        /// The helper computes the new image location from the drag delta and the crop state. Only
        /// an actual change updates the location and the pixel centre.
        /// </summary>
        private void MoveImage(Point imageDragDelta)
        {
            var newImageLocation = helper.GetMovedImageLocation(_currentMatrix, imageDragDelta, CropRatio, IsRatioInvert, CustomCropWidthToHeightRatio,
                                                                 Angle, new Rect(CropLocation, CropSize), new Rect(ImageLocation, ImageSize), ImageSizePx, PixelToUnitRatio,
                                                                 CropLocationInPixel, CropPixelWidth, CropPixelHeight);

            if (!ImageLocation.Equals(newImageLocation))
            {
                ImageLocation = newImageLocation;
                UpdateCropCenterPointRelatedToImage();
            }
        }

        /// <summary>
        /// Resizes the crop from one edge or corner. The helper returns a new image location
        /// together with the new size, and the two are applied together because
        /// UpdateCropSizeRelated re-centres the crop in the control.
        /// </summary>
        private void ResizeCrop(Point cropDragDelta, HorizontalAlignment resizerHorizontalAlignment, VerticalAlignment resizerVerticalAlignment)
        {
            var newImageLocation = this.ImageLocation;
            var newCropSize = helper.GetResizedCropSize(_currentMatrix, cropDragDelta, resizerHorizontalAlignment, resizerVerticalAlignment, ControlSize,
                                                        this.CropRatio, IsRatioInvert, CustomCropWidthToHeightRatio, this.Angle, CropSize, new Rect(ImageLocation, ImageSize), 
                                                        ImageSizePx, out newImageLocation, PixelToUnitRatio, CropLocationInPixel, CropPixelWidth, CropPixelHeight);

            if (!this.CropSize.Equals(newCropSize))
            {                
                this.ImageLocation = newImageLocation;
                CropSize = newCropSize;
                UpdateCropSizeRelated();
            }
        }

        /// <summary>
        /// If any crop corner lies outside the rotated image, the helper computes a crop size and
        /// image location that fit, and these are applied.
        /// </summary>
        private void CheckCrop()
        {
            var eventPointEnum = helper.GetIntersectedPoints(_currentMatrix, new Rect(CropLocation, CropSize), ImageSizePx, ImageLocation, PixelToUnitRatio);

            if (eventPointEnum != RectPointEnum.None)
            {
                var newImageLocation = ImageLocation;
                var newCropSize = helper.GetInitResizedCropSize(_currentMatrix, eventPointEnum, ControlSize, CropRatio, IsRatioInvert, CustomCropWidthToHeightRatio,
                                                                    Angle, CropSize, new Rect(ImageLocation, ImageSize), ImageSizePx, out newImageLocation, PixelToUnitRatio);

                if (!CropSize.Equals(newCropSize))
                {
                    ImageLocation = newImageLocation;
                    CropSize = newCropSize;
                    UpdateCropSizeRelated();
                }
            }

        }

        /// <summary>
        /// Returns the crop to its normal orientation.
        /// </summary>
        private void InitRationInvert()
        {
            IsRatioInvert = false;
        }

        /// <summary>
        /// Rebuilds the whole view from pixel values. It resets the matrix, sets the pixel crop,
        /// centres the image, applies the angle around the crop centre, re-centres the crop, places
        /// the image under the crop centre and finally checks that the crop is covered.
        /// </summary>
        private void InitImageTransform(System.Drawing.Size cropPixelSize, double cropAngle, System.Drawing.Point cropCenter)
        {
            _currentMatrix = new Matrix();
            _rotationImageInfo = null;
            InitImageTransform();

            CropPixelWidth = cropPixelSize.Width;
            CropPixelHeight = cropPixelSize.Height;

            // This conversion uses the PixelToUnitRatio that UpdateImageSize set beforehand.
            UpdateCropSizeFromPixels();
            UpdateCropWidthToHeightRatio();
            // Empty old sizes make UpdateImageLocation center the image.
            UpdateImageLocation(new Size(), new Size());

            if (cropAngle != 0)
            {
                var cropCenterPoint = new Point()
                {
                    X = helper.ConvertPixelsToScreenUnits(cropCenter.X, PixelToUnitRatio),
                    Y = helper.ConvertPixelsToScreenUnits(cropCenter.Y, PixelToUnitRatio)
                };
                // The rotation is applied around the crop center converted to screen units.
                _currentMatrix = MatrixHelper.RotateMatrixTransform(_currentMatrix, -cropAngle, cropCenterPoint);
                // Non-null rotation info also serves as the flag that picks the matrix below.
                _rotationImageInfo = InitRotationImageInfo(cropCenterPoint);
            }
            // This also runs for a zero angle, so Angle is reset to 0 when no rotation is given.
            Angle = -cropAngle;

            UpdateCropLocation();
            UpdateRotatingGridLines();
            // With no rotation the identity matrix is used.
            UpdateImageAngleRelated(_rotationImageInfo == null ? new Matrix() : _currentMatrix);
            // Runs after the rotation so the centre pixel is placed through the rotated matrix.
            UpdateCropCenter(cropCenter);

            // Done last so that a crop no longer covered by the rotated image is shrunk to fit.
            CheckCrop();
        }

        /// <summary>
        /// Captures the current crop size as the limit for the rotation that follows.
        /// </summary>
        private void SetActualRotationInfo()
        {
            var cropCenter = GetCropCenterPointRelatedToImage(new Matrix(), ControlSize, ImageLocation);
            _rotationImageInfo = InitRotationImageInfo(cropCenter);
        }

        /// <summary>
        /// Hands the new crop rectangle to TurnCrop.
        /// </summary>
        private void SetNewCursorPosition(HorizontalAlignment resizerHorizontalAlignment, VerticalAlignment resizerVerticalAlignment)
        {
            _turnCrop.SetNewCursorPosition(CropLocation, CropSize, this);
            return;
        }

        /// <summary>
        /// The caller passes the pointer position relative to the control, and TurnCrop compares it
        /// with the crop rectangle.
        /// </summary>
        private bool IsNeedInvert(Point dragDelta)
        {
            // Only corner drags can invert; edge drags and ratios that need no check return false.
            if (_turnCrop.ResizingPoint == RectPointEnum.None)
                return false;

            var ratio = helper.GetWidthToHeightRatio(CropSize);
            if (!TurnCrop.IsNeedCheckInvert(CropRatio, ratio))
                return false;

            return _turnCrop.IsNeedTurn(CropLocation, CropSize, dragDelta);
        }

        private void InvertCrop()
        {
            IsRatioInvert = !IsRatioInvert;
            _turnCrop.IsInvert = IsRatioInvert;

            // Width and height are passed swapped, which turns the crop to the inverted
            // orientation.
            UpdateCropPixelWidthHeight(CropPixelHeight, CropPixelWidth);
            // The swapped pixel size is converted back to screen units, and the derived values are
            // refreshed for the inverted shape.
            UpdateCropSizeFromPixels();
            UpdateCropSizeRelated();
        }

        #endregion



        #region ICrop

        /// <summary>
        /// The order matters here. The pixel size and aspect ratio must be known before
        /// UpdateImageSize sets PixelToUnitRatio, and InitImageTransform converts pixels to screen
        /// units with that ratio.
        /// </summary>
        public void SetImageData(System.Drawing.Size sourcePixelSize , System.Drawing.Size cropPixelSize, double cropAngle, System.Drawing.Point cropCenter)
        {
            UpdateImageSizePx(sourcePixelSize);
            UpdateImageWidthToHeightRatio();
            UpdateImageSize();

            // A new image starts with no ratio constraint and no inversion.
            CropRatio = CropRatioEnum.Ratio_Free;
            InitRationInvert();

            InitImageTransform(cropPixelSize, cropAngle, cropCenter);
        }


        /// <summary>
        /// Sets the bitmap and then lays out the given crop over it.
        /// </summary>
        public void SetImage(BitmapSource source, System.Drawing.Size sourcePixelSize, System.Drawing.Size cropPixelSize, double cropAngle, System.Drawing.Point cropCenter)
        {
            Source = source;

            SetImageData(sourcePixelSize, cropPixelSize, cropAngle, cropCenter);
        }

        /// <summary>
        /// For example, a 4000 × 3000 source gives a 4000 × 3000 crop centred at (2000, 1500).
        /// </summary>
        public void SetImage(BitmapSource source, System.Drawing.Size sourcePixelSize)
        {
            // The default crop covers the whole image with no angle and a centered crop.
            SetImage(source, sourcePixelSize, sourcePixelSize, 0, 
                     new System.Drawing.Point(sourcePixelSize.Width / 2, sourcePixelSize.Height/2));
        }

        /// <summary>
        /// Only Source changes. ImageSizePx, the crop and the angle keep their values.
        /// </summary>
        public void UpdateImage(BitmapSource source)
        {
            Source = source;
        }

        /// <summary>
        /// Resets to a full-image crop with no angle, centred on the current source, and keeps
        /// Source.
        /// </summary>
        public void ResetImageData()
        {
            SetImageData(ImageSizePx, ImageSizePx, 0,
                     new System.Drawing.Point(ImageSizePx.Width / 2, ImageSizePx.Height / 2));
        }

        /// <summary>
        /// Returns the width actually reached in pixels.
        /// </summary>
        public int SetCropPixelWidth(int width)
        {
            UpdateCropPixelWidth(width);
            // Converting the resulting pixel values back to CropSize aligns the screen size with
            // whole pixels before the derived values are refreshed again.
            UpdateCropSizeFromPixels();
            UpdateCropSizeRelated();

            // The returned width can differ from the one requested, since resizing is limited by
            // the image.
            return CropPixelWidth;
        }

        /// <summary>
        /// Height counterpart of SetCropPixelWidth, using the top and bottom edges. It returns the
        /// height actually reached.
        /// </summary>
        public int SetCropPixelHeight(int height)
        {
            UpdateCropPixelHeight(height);
            UpdateCropSizeFromPixels();
            UpdateCropSizeRelated();

            return CropPixelHeight;
        }

        public double SetImageAngle(double angle)
        {
            // The current crop size is captured as the rotation maximum before rotating.
            // SetImageAngleProcessing reuses the one captured earlier.
            SetActualRotationInfo();
            RotateImage(angle - Angle);
            // Returns the angle actually reached. For example, requesting 60 with a MaxAngle of 45
            // returns 45.
            return Angle;
        }

        /// <summary>
        /// Rotates to an absolute angle using the rotation info already captured. It returns the
        /// angle reached.
        /// </summary>
        public double SetImageAngleProcessing(double angle)
        {
            RotateImage(angle - Angle);
            return Angle;
        }

        public void SetCropRatio(CropRatioEnum ratio, double customRatioWidth = double.NaN, double customRatioHeight = double.NaN)
        {
            // The custom width and height must be set before CropRatio, because
            // UpdateCropRatioRelated reads them. They are clamped against the current crop size.
            InitRationInvert();
            UpdateCustomCropRatioWidthHeight(customRatioWidth, customRatioHeight);
            // CropRatio has no change callback, so the ratio only takes effect through the call
            // that follows.
            CropRatio = ratio;
            UpdateCropRatioRelated();
        }

        /// <summary>
        /// Clears the inversion and stores the flag.
        /// </summary>
        public void SetGoldenRatio(bool isGoldenRatio)
        {
            InitRationInvert();
            IsGoldenRatio = isGoldenRatio;
        }

        public void SetIsRotating(bool isRotating)
        {
            // Rotation info is captured before the flag is set, because RotateImage reads it while
            // IsRotating is true.
            if (isRotating)
                SetActualRotationInfo();

            IsRotating = isRotating;
        }


        public BitmapSource GetCroppedImage()
        {
            // The crop is cut from Source using pixel values and CropAngle only, not screen units.
            return CropHelper.GetCroppedImage(Source, this.CropCenterPointRelatedToImagePx, this.CropPixelWidth, this.CropPixelHeight, this.CropAngle);
        }

        /// <summary>
        /// Returns the bitmap as it is set, without the crop or rotation applied.
        /// </summary>
        public BitmapSource GetSourceImage()
        {
            return Source;
        }
        #endregion
    }
}
