/*
 * Holds the dependency properties of a WPF user control that shows a texture preview: a caption, a
 * bitmap, a load command, two flip values and a processing flag. Setting Image, FlipH or FlipV
 * runs a static callback, and each callback sets one private property from the new value.
 * IsImageAdded records whether a bitmap is present, ReflectImage becomes -1 or 1, and RotateImage
 * becomes 180 or 0. The private properties change only through these callbacks.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Common.Filters.UserControls
{
    public partial class EffectTexturPreview
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(nameof(Caption), typeof(string), typeof(EffectTexturPreview), new PropertyMetadata());

        /// <summary>
        /// Registered with a change callback, so IsImageAdded follows every assignment, including a
        /// reset to null.
        /// </summary>
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register(nameof(Image), typeof(BitmapSource), typeof(EffectTexturPreview), new PropertyMetadata(OnImagePropertyChanged));

        public static readonly DependencyProperty LoadTextureCommandProperty =
            DependencyProperty.Register(nameof(LoadTextureCommand), typeof(ICommand), typeof(EffectTexturPreview));

        /// <summary>
        /// Only whether the value is above zero matters here; the double default of 0 means not
        /// flipped.
        /// </summary>
        public static readonly DependencyProperty FlipHProperty =
            DependencyProperty.Register(nameof(FlipH), typeof(double), typeof(EffectTexturPreview), new PropertyMetadata(OnFlipHPropertyChanged));

        public static readonly DependencyProperty FlipVProperty =
            DependencyProperty.Register(nameof(FlipV), typeof(double), typeof(EffectTexturPreview), new PropertyMetadata(OnFlipVPropertyChanged));

        public static readonly DependencyProperty IsShowProcessingProperty =
            DependencyProperty.Register(nameof(IsShowProcessing), typeof(bool), typeof(EffectTexturPreview), new PropertyMetadata(false));

        /// <summary>
        /// Starts false and is changed only by OnImagePropertyChanged.
        /// </summary>
        private static readonly DependencyProperty IsImageAddedProperty =
            DependencyProperty.Register(nameof(IsImageAdded), typeof(bool), typeof(EffectTexturPreview), new PropertyMetadata(false));

        /// <summary>
        /// The default of 1 equals what OnFlipHPropertyChanged gives for a FlipH of zero or less,
        /// so the starting state matches not flipped.
        /// </summary>
        private static readonly DependencyProperty ReflectImageProperty =
            DependencyProperty.Register(nameof(ReflectImage), typeof(double), typeof(EffectTexturPreview), new PropertyMetadata((double)1));

        /// <summary>
        /// The default of 0 likewise equals the result for a FlipV that is not above zero.
        /// </summary>
        private static readonly DependencyProperty RotateImageProperty =
            DependencyProperty.Register(nameof(RotateImage), typeof(double), typeof(EffectTexturPreview), new PropertyMetadata((double)0));

        public EffectTexturPreview()
        {
            // Loads the control's content from the markup half of this partial class.
            InitializeComponent();
        }

        #region Properties

        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public BitmapSource Image
        {
            get => (BitmapSource)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public ICommand LoadTextureCommand
        {
            get => (ICommand)GetValue(LoadTextureCommandProperty);
            set => SetValue(LoadTextureCommandProperty, value);
        }

        public double FlipH
        {
            get => (double)GetValue(FlipHProperty);
            set => SetValue(FlipHProperty, value);
        }

        public double FlipV
        {
            get => (double)GetValue(FlipVProperty);
            set => SetValue(FlipVProperty, value);
        }

        public bool IsShowProcessing
        {
            get => (bool)GetValue(IsShowProcessingProperty);
            set => SetValue(IsShowProcessingProperty, value);
        }

        private bool IsImageAdded
        {
            get => (bool)GetValue(IsImageAddedProperty);
            set => SetValue(IsImageAddedProperty, value);
        }

        private double ReflectImage
        {
            get => (double)GetValue(ReflectImageProperty);
            set => SetValue(ReflectImageProperty, value);
        }

        private double RotateImage
        {
            get => (double)GetValue(RotateImageProperty);
            set => SetValue(RotateImageProperty, value);
        }

        #endregion

        #region Methods

        private static void OnImagePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // The pattern match both checks the sender and gives the typed instance; any other
            // sender is ignored.
            if (!(sender is EffectTexturPreview preview))
            {
                return;
            }

            // Reads the new value through the property getter instead of args.NewValue, which
            // works because WPF runs the callback after the value is stored.
            preview.IsImageAdded = preview.Image != null;
        }

        private static void OnFlipHPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (!(sender is EffectTexturPreview preview))
            {
                return;
            }

            // For example, FlipH = 1 gives -1, while 0 or -0.5 gives 1.
            preview.ReflectImage = preview.FlipH > 0 ? -1 : 1;
        }

        private static void OnFlipVPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (!(sender is EffectTexturPreview preview))
            {
                return;
            }

            // For example, FlipV = 2 gives 180 and 0 gives 0; NaN also gives 0 because NaN > 0 is
            // false.
            preview.RotateImage = preview.FlipV > 0 ? 180 : 0;
        }

        #endregion
    }
}
