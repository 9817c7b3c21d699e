using Aurora.TopMenu.ViewModels;
using System.Windows;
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

        /// <summary>
        /// Opening the mask submenu runs the view model's MaskMenuSubMenuOpened command, which
        /// re-queries whether the current layer has a mask to copy.
        /// </summary>
        private void MaskMenu_OnSubmenuOpened(object sender, RoutedEventArgs e)
        {
            (DataContext as TopMenuViewModel)?.MaskMenuSubMenuOpened.Execute();
        }
        #endregion
    }
}
