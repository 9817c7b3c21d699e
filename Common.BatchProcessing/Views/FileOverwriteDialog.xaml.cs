using System.Windows;

namespace Common.BatchProcessing.Views
{
    /// <summary>
    /// Asks whether an existing export file is replaced, skipped or kept beside the new one;
    /// the answer goes to FileOverwriteViewModel.OnDialogResult.
    /// </summary>
    public partial class FileOverwriteDialog : Window
    {
        public FileOverwriteDialog()
        {
            InitializeComponent();
        }
    }
}
