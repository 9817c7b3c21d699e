using System.Windows.Controls;

namespace Aurora.HDRSelectDialog.Views
{
    /// <summary>
    /// HDRSettingsView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class HDRSettingsView : UserControl
    {
        public HDRSettingsView()
        {
            // Loads the XAML; GhostReductionCheckBox is null until this runs.
            InitializeComponent();
        }
    }
}
