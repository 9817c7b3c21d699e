/*
 * Builds the panel's layout, then binds it to a new view model.
 */
using System.Windows.Controls;
using Aurora.RightPanel.ViewModels;

namespace Aurora.RightPanel.Views
{
    /// <summary>
    /// Логика взаимодействия для RightPanelView.xaml
    /// </summary>
    public partial class RightPanelView : UserControl
    {
        public RightPanelView()
        {
            InitializeComponent();

            LoadDataContext();
        }

        private void LoadDataContext()
        {
            // Each view gets its own view model, whose constructor shows all three windows and
            // wires the toggle commands.
            RightPanelViewModel rightPanelViewModel = new RightPanelViewModel();
            DataContext = rightPanelViewModel;
        }
    }
}
