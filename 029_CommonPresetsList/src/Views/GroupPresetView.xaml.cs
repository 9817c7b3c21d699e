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
    }
}
