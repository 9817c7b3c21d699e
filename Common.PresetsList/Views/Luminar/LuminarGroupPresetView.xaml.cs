namespace Common.PresetsList.Views.Luminar
{
    /// <summary>
    /// Interaction logic for LuminarGroupPresetView.xaml
    /// </summary>
    public partial class LuminarGroupPresetView
    {
        public LuminarGroupPresetView()
        {
            // Creates the named four-row grid; the row-definition fields stay null before this
            // call.
            InitializeComponent();
        }
    }
}
