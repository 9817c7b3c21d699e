using CyraTo;

namespace Common.MVVM.DataModels
{
    /// <summary>
    /// ItemData of an image mapping entry: the view model the entry belongs to and the mapping
    /// mode it sets.
    /// </summary>
    public class MenuItemImageMappingCommandParameter
    {
        public MenuItemImageMappingCommandParameter(object viewModel, ImageMappingModes mode)
        {
            ViewModel = viewModel;
            Mode = mode;
        }

        public object ViewModel { get; private set; }

        public ImageMappingModes Mode { get; private set; }
    }
}
