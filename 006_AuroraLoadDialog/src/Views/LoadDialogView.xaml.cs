using Aurora.LoadDialog.ViewModels;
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
    }
}
