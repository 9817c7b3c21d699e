/*
 * Code-behind for a user control that exposes a width and a height as integer dependency
 * properties, so markup and bindings can set them and the control's own markup, loaded by
 * InitializeComponent, can display them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.Crop.Controls
{
    /// <summary>
    /// Interaction logic for SizeViewer.xaml
    /// </summary>
    public partial class SizeViewer : UserControl
    {
        #region Dependency Properties
        /// <summary>
        /// Default is 1, and with no validation or change callback, any int, zero or negative
        /// included, is stored unchanged.
        /// </summary>
        public static readonly DependencyProperty ViewWidthProperty =
            DependencyProperty.Register("ViewWidth", typeof(int), typeof(SizeViewer), new UIPropertyMetadata(1));

        public int ViewWidth
        {
            get => (int)GetValue(ViewWidthProperty);
            set => SetValue(ViewWidthProperty, value);
        }
        public static readonly DependencyProperty ViewHeightProperty =
            DependencyProperty.Register("ViewHeight", typeof(int), typeof(SizeViewer), new UIPropertyMetadata(1));

        public int ViewHeight
        {
            get => (int)GetValue(ViewHeightProperty);
            set => SetValue(ViewHeightProperty, value);
        }
        #endregion

        public SizeViewer()
        {
            InitializeComponent();
        }

    }
}
