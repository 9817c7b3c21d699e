using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.PresetsList.ViewModels;

namespace Common.PresetsList.Views
{
    /// <summary>
    /// Interaction logic for GroupPresetView.xaml
    /// </summary>
    public partial class GroupPresetView
    {
        public GroupPresetView()
        {
            // Creates the named four-row grid; the row-definition fields stay null before this
            // call.
            InitializeComponent();
        }

        /// <summary>
        /// A group picked in the list (selected on mouse down) becomes the shown group; a click
        /// beside the groups, e.g. on the scroll bar, changes nothing.
        /// </summary>
        private void OnGroupMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ItemsControl.ContainerFromElement((ListBox)sender, (DependencyObject)e.OriginalSource) != null)
            {
                ((GroupPresetsViewModel)DataContext).GroupChangeCommand.Execute();
            }
        }
    }
}
