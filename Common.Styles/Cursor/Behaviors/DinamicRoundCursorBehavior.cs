/*
 * Gives a FrameworkElement a round cursor drawn at run time from CursorRadius, Softness and
 * HotspotIcon. Every change to those properties or to IsEnabled, and the element's Loaded event,
 * runs SetCursor. SetCursor either builds a new cursor through GetNewCursor and CustomCursor or,
 * when disabled, assigns DisabledCursor. The geometry comes from GeometryHotspotGenerator: an
 * outer circle, usually a middle and an inner circle, and an icon once the radius is large enough.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using Common.Styles.Cursor.Enums;
using Common.Styles.Cursor.Management;

namespace Common.Styles.Cursor.Behaviors
{
    public class DinamicRoundCursorBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register(
            nameof(IsEnabled),
            typeof(bool), 
            typeof(DinamicRoundCursorBehavior),
            new FrameworkPropertyMetadata(true, OnPropertyChanged));

        /// <summary>
        /// Has no change callback, so a new value only shows after another watched property changes
        /// or the element loads again.
        /// </summary>
        public static readonly DependencyProperty DisabledCursorProperty = DependencyProperty.Register(
            nameof(DisabledCursor),
            typeof(System.Windows.Input.Cursor), 
            typeof(DinamicRoundCursorBehavior),
            new PropertyMetadata(Cursors.Arrow));

        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        public System.Windows.Input.Cursor DisabledCursor
        {
            get => (System.Windows.Input.Cursor)GetValue(DisabledCursorProperty);
            set => SetValue(DisabledCursorProperty, value);
        }

        /// <summary>
        /// This value is passed on as GetNewCursor's diameter, so it is halved there; it also
        /// decides whether the hotspot icon is drawn.
        /// </summary>
        public static DependencyProperty CursorRadiusProperty =
            DependencyProperty.Register(
                nameof(CursorRadius),
                typeof(double),
                typeof(DinamicRoundCursorBehavior),
                new FrameworkPropertyMetadata(OnPropertyChanged));

        public double CursorRadius
        {
            get => (double)GetValue(CursorRadiusProperty);
            set => SetValue(CursorRadiusProperty, value);
        }

        public static DependencyProperty SoftnessProperty =
            DependencyProperty.Register(
                nameof(Softness),
                typeof(double),
                typeof(DinamicRoundCursorBehavior),
                new FrameworkPropertyMetadata(OnPropertyChanged));

        public double Softness
        {
            get => (double)GetValue(SoftnessProperty);
            set => SetValue(SoftnessProperty, value);
        }

        public static DependencyProperty HotspotIconProperty =
            DependencyProperty.Register(
                nameof(HotspotIcon),
                typeof(HotspotType),
                typeof(DinamicRoundCursorBehavior),
                new FrameworkPropertyMetadata(OnPropertyChanged));

        public HotspotType HotspotIcon
        {
            get => (HotspotType)GetValue(HotspotIconProperty);
            set => SetValue(HotspotIconProperty, value);
        }

        /// <summary>
        /// Shared callback for every watched property; it always rebuilds from all current values,
        /// not just the one that changed.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject dp, DependencyPropertyChangedEventArgs args)
        {
            if (dp is not DinamicRoundCursorBehavior behavior)
            {
                return;
            }

            behavior.SetCursor(behavior.IsEnabled, behavior.CursorRadius, behavior.Softness, behavior.HotspotIcon);
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            // The cursor is first built on Loaded; values set earlier were skipped because
            // AssociatedObject was null.
            AssociatedObject.Loaded += OnLoad;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            if (AssociatedObject != null)
            {
                AssociatedObject.Loaded -= OnLoad;
            }
        }

        private System.Windows.Input.Cursor GetNewCursor(double diameter, double softness, HotspotType hotspotIcon, bool drawHotspot)
        {
            if (AssociatedObject == null)
            {
                return Cursors.Arrow;
            }

            // Plus and OuterCircleOnly share the plus icon; any other HotspotType leaves it null,
            // so no icon is drawn.
            var hotspotIconDrawing = (Drawing)null;
            switch (hotspotIcon)
            {
                case HotspotType.HorizontalSplitter:
                    hotspotIconDrawing = GeometryHotspotGenerator.GetSplitter();
                    break;
                case HotspotType.Minus:
                    hotspotIconDrawing = GeometryHotspotGenerator.GetMinus();
                    break;
                case HotspotType.Plus:
                case HotspotType.OuterCircleOnly:
                    hotspotIconDrawing = GeometryHotspotGenerator.GetPlus();
                    break;
            }

            // Scales the half-diameter from device-independent units to device pixels using the
            // main window's transform, e.g. a diameter of 40 gives 20 at 96 DPI and 30 at 144 DPI;
            // with no presentation source the radius falls back to 1.
            var dpi = PresentationSource.FromVisual(System.Windows.Application.Current.MainWindow)?.CompositionTarget?.TransformToDevice;
            var radius = dpi == null ? 1 : dpi.Value.Transform(new Point(diameter / 2, 0)).X;

            var drawingGroup = new DrawingGroup();
            drawingGroup.Children.Add(GeometryHotspotGenerator.GetExternalСircle(radius));

            // OuterCircleOnly draws just the outer ring; other types add a middle circle one pixel
            // smaller and an inner circle shaped by softness.
            if (hotspotIcon != HotspotType.OuterCircleOnly)
            {
                drawingGroup.Children.Add(GeometryHotspotGenerator.GetMiddleCircle(radius - 1));
                drawingGroup.Children.Add(GeometryHotspotGenerator.GetInternalСircle(radius, softness));
            }

            if (hotspotIconDrawing != null && drawHotspot)
            {
                drawingGroup.Children.Add(hotspotIconDrawing);
            }

            // No hotspot is passed, so the cursor's hotspot is drawing point (0,0).
            return CustomCursor.CreateCursorFromDrawing(drawingGroup);
        }

        /// <summary>
        /// When enabled, rebuilds the round cursor; when disabled and attached, assigns
        /// DisabledCursor instead.
        /// </summary>
        protected virtual void SetCursor(bool isEnabled, double radius, double softness, HotspotType hotspotIcon)
        {
            if (IsEnabled)
            {
                SetCursor(AssociatedObject, radius, softness, hotspotIcon);
            }
            else if (AssociatedObject != null)
            {
                AssociatedObject.Cursor = DisabledCursor;
            }
        }

        protected void SetCursor(FrameworkElement frameworkElement, double radius, double softness, HotspotType hotspotIcon)
        {
            if (frameworkElement != null)
            {
                // The icon is drawn only when radius exceeds 20, checked on the raw CursorRadius
                // before halving and DPI scaling: 20 gives no icon, 21 does.
                frameworkElement.Cursor = GetNewCursor(radius, softness, hotspotIcon, radius > 20);
            }
        }
        
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            SetCursor(IsEnabled, CursorRadius, Softness, HotspotIcon);
        }
    }
}
