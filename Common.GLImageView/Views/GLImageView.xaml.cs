/*
 * A WPF user control that keeps a GLImageViewModel as the DataContext of its inner grid and passes
 * dependency property values into it. A new ImageDocument is loaded into the view model, while a
 * null or non-document value resets its control settings instead. A new ControlSettings value is
 * passed on as is, even when null. In the other direction, the zoom view model's
 * PartImageSizeChanged event writes the reported size into ImageViewboxWidth and
 * ImageViewboxHeight, so outer bindings can read it.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.GLImageView.ViewModels;
using Common.ImageView.Interfaces;

namespace Common.GLImageView.Views
{
    /// <summary>
    /// Interaction logic for GLImageView.xaml
    /// </summary>
    public partial class GLImageView : UserControl
    {
        public static readonly DependencyProperty ControlSettingsProperty =
            DependencyProperty.Register(nameof(ControlSettings), typeof(IControlSettings), typeof(GLImageView),
                new UIPropertyMetadata(OnControlSettingsPropertyChanged));

        public static readonly DependencyProperty ImageDocumentProperty =
            DependencyProperty.Register(nameof(ImageDocument), typeof(IImageDocument), typeof(GLImageView),
                new UIPropertyMetadata(OnImageDocumentPropertyChanged));

        /// <summary>
        /// Stays 0.0 until the first size report arrives through OnPartImageSizeChanged.
        /// </summary>
        public static readonly DependencyProperty ImageViewboxWidthProperty =
            DependencyProperty.Register(nameof(ImageViewboxWidth), typeof(double), typeof(GLImageView), new PropertyMetadata(0.0));

        public static readonly DependencyProperty ImageViewboxHeightProperty =
            DependencyProperty.Register(nameof(ImageViewboxHeight), typeof(double), typeof(GLImageView), new PropertyMetadata(0.0));

        /// <summary>
        /// No default value is given, so this reads as null until it is set.
        /// </summary>
        public static readonly DependencyProperty PartImageZoomProperty =
            DependencyProperty.Register(nameof(PartImageZoom), typeof(ImageVary), typeof(GLImageView), new PropertyMetadata());

        public static readonly DependencyProperty IsMaskVisibleProperty = DependencyProperty.Register(
            nameof(IsMaskVisible), typeof(bool), typeof(GLImageView), new PropertyMetadata(default(bool)));

        /// <summary>
        /// Registered with a string literal, which must keep matching the CLR property name below
        /// for XAML bindings to resolve. Unlike IsMaskVisible, it defaults to true.
        /// </summary>
        public static readonly DependencyProperty IsFillEmptyMaskProperty = DependencyProperty.Register(
            "IsFillEmptyMask", typeof(bool), typeof(GLImageView), new PropertyMetadata(true));

        public GLImageView()
        {
            // InitializeComponent creates ViewGrid, which the ViewModel setter writes to, so this
            // call must come first.
            InitializeComponent();
            ViewModel = new GLImageViewModel();
            // Size changes from the zoom model are routed into the viewbox dependency properties.
            ViewModel.ZoomImageViewModel.PartImageSizeChanged += OnPartImageSizeChanged;
        }

        public ImageVary PartImageZoom
        {
            get { return (ImageVary)GetValue(PartImageZoomProperty); }
            set { SetValue(PartImageZoomProperty, value); }
        }

        public GLImageViewModel ViewModel
        {
            // Keeping the view model in the grid's DataContext means the XAML bindings and this
            // property share one object. The getter returns null if another type is placed there.
            get { return ViewGrid.DataContext as GLImageViewModel; }
            set { ViewGrid.DataContext = value; }
        }

        public double ImageViewboxWidth
        {
            get { return (double)GetValue(ImageViewboxWidthProperty); }
            set { SetValue(ImageViewboxWidthProperty, value); }
        }

        public double ImageViewboxHeight
        {
            get { return (double)GetValue(ImageViewboxHeightProperty); }
            set { SetValue(ImageViewboxHeightProperty, value); }
        }

        public IControlSettings ControlSettings
        {
            get { return (IControlSettings)GetValue(ControlSettingsProperty); }
            set { SetValue(ControlSettingsProperty, value); }
        }

        public IImageDocument ImageDocument
        {
            get { return (IImageDocument)GetValue(ImageDocumentProperty); }
            set { SetValue(ImageDocumentProperty, value); }
        }


        public bool IsMaskVisible
        {
            get { return (bool)GetValue(IsMaskVisibleProperty); }
            set { SetValue(IsMaskVisibleProperty, value); }
        }

        public bool IsFillEmptyMask
        {
            get { return (bool)GetValue(IsFillEmptyMaskProperty); }
            set { SetValue(IsFillEmptyMaskProperty, value); }

        }

        private static void OnImageDocumentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Dependency property callbacks are static, so the sender is cast back to the control.
            if (!(d is GLImageView view))
                return;

            // WPF calls this only when the value actually changes, so assigning the same document
            // again does not reload it. Setting null resets the control settings.
            if (!(e.NewValue is IImageDocument document))
            {
                view.ViewModel.ResetControlSettings();
                return;
            }

            view.ViewModel.LoadImageDocument(document);
        }

        private static void OnControlSettingsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is GLImageView view))
                return;

            // A null or non-settings value becomes null here and is still passed to
            // LoadControlSettings.
            var settings = e.NewValue as IControlSettings;
            view.ViewModel.LoadControlSettings(settings);
        }

        private void OnPartImageSizeChanged(Size size)
        {
            // Width and height are written together from one report. A size of 800 by 600, for
            // example, sets ImageViewboxWidth to 800 and ImageViewboxHeight to 600.
            SetValue(ImageViewboxWidthProperty, size.Width);
            SetValue(ImageViewboxHeightProperty, size.Height);
        }
    }
}
