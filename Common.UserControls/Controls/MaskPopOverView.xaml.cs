/*
 * Holds the code-behind for a user control whose only addition is the FeatherDensityVisibility
 * dependency property, which a host can set or bind to show or hide whatever the view's markup
 * ties to it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.UserControls.Controls
{
    /// <summary>
    /// Interaction logic for MaskPopOverView.xaml
    /// </summary>
    public partial class MaskPopOverView : UserControl
    {
        #region Public Constructor

        public MaskPopOverView()
        {
            InitializeComponent();
        }

        public Visibility FeatherDensityVisibility
        {
            get
            {
                return (Visibility)GetValue(FeatherDensityVisibilityProperty);
            }
            set
            {
                SetValue(FeatherDensityVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Defaults to Visible, so nothing is hidden unless a host sets it.
        /// </summary>
        public static readonly DependencyProperty FeatherDensityVisibilityProperty =
            DependencyProperty.Register("FeatherDensityVisibility", typeof(Visibility), typeof(MaskPopOverView),
                new FrameworkPropertyMetadata(Visibility.Visible));
        #endregion
    }
}
