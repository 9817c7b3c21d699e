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

        /// <summary>
        /// Typed text reaches the view model's PreviewTextInputCommand, which lets only digits in.
        /// </summary>
        private void NumericTextBox_OnPreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            (DataContext as ViewModels.ExportDialogViewModel)?.PreviewTextInputCommand.Execute(e);
        }

        /// <summary>
        /// Leaving the resolution box runs CheckResolutionValueCommand, which clamps it to 1..10000.
        /// </summary>
        private void ResolutionTextBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModels.ExportDialogViewModel)?.CheckResolutionValueCommand.Execute();
        }
    }
}
