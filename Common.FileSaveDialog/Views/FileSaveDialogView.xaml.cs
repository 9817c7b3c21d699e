using System.Windows;
using Common.FileSaveDialog.ViewModels;

namespace Common.FileSaveDialog.Views
{
    /// <summary>
    /// Interaction logic for FileSaveDialogView.xaml
    /// </summary>
    public partial class FileSaveDialogView : Window
    {
        public FileSaveDialogView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// The window closes once its view model reports the question answered.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is FileSaveDialogViewModel oldViewModel)
                oldViewModel.RequestClose -= Close;

            if (e.NewValue is FileSaveDialogViewModel newViewModel)
                newViewModel.RequestClose += Close;
        }
    }
}
