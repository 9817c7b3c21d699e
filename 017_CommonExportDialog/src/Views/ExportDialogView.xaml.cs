using System.Windows;

namespace Common.ExportDialog.Views
{
    /// <summary>
    /// Interaction logic for ExportDialogView.xaml
    /// </summary>
    public partial class ExportDialogView
    {
        #region ctor
        /// <summary>
        /// initializes view
        /// </summary>
        public ExportDialogView()
        {
            InitializeComponent();
        }
        #endregion ctor

        #region public Methods
        /// <summary>
        /// method for showing ExportDialog
        /// </summary>
        public void ShowExportDialog()
        {
            // Set before ShowDialog so CenterOwner places the dialog over the main window.
            Owner = Application.Current.MainWindow;
            // Blocks the caller until the dialog is closed.
            ShowDialog();
        }
        #endregion public Methods
    }
}
