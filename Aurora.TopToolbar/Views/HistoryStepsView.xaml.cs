using System.Windows.Controls;

namespace Aurora.TopToolbar.Views
{
    /// <summary>
    /// HistoryStepsView.xaml - This code file defines the UserControl for HistoryStepsView.
    /// This view renders the list of history steps.
    /// </summary>
    public partial class HistoryStepsView : UserControl
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public HistoryStepsView()
        {
            // Loads the XAML markup; until it runs, HistoryListBox is null and the view shows
            // nothing.
            InitializeComponent();
        }
    }
}
