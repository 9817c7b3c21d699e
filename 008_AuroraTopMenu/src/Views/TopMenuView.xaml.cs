using Aurora.TopMenu.ViewModels;
using System.Windows.Controls;

namespace Aurora.TopMenu.Views
{
    /// <summary>
    /// TopMenuView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class TopMenuView : UserControl
    {
        #region -Constructor
        public TopMenuView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so bindings declared in the XAML resolve against
            // this view model once it is assigned as DataContext.
            LoadDataContext();
        }
        #endregion

        #region -Private Method
        private void LoadDataContext()
        {
            // Each view instance creates its own view model, so two menus never share state.
            TopMenuViewModel viewModel = new TopMenuViewModel();

            DataContext = viewModel;
        }
        #endregion
    }
}
