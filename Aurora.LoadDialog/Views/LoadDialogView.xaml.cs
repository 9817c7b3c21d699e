using Aurora.LoadDialog.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Aurora.LoadDialog.Views
{
    public partial class LoadDialogView : UserControl
    {
        public LoadDialogView()
        {
            InitializeComponent();

            LoadDataContext();
        }

        private void LoadDataContext()
        {
            // Each view instance creates its own view model, and with it its own model.
            DataContext = new LoadDialogViewModel();
        }

        /// <summary>
        /// Dropped files reach the view model's DropCommand with the drag event itself.
        /// </summary>
        private void LoadDialogView_OnDrop(object sender, DragEventArgs e)
        {
            (DataContext as LoadDialogViewModel)?.DropCommand.Execute(e);
        }
    }
}
