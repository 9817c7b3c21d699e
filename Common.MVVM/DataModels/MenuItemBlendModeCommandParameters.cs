using CyraTo;

namespace Common.MVVM.DataModels
{
    /// <summary>
    /// ItemData of a blend mode entry: the view model the entry belongs to and the mode it sets.
    /// </summary>
    public class MenuItemBlendModeCommandParameters
    {
        public MenuItemBlendModeCommandParameters(object viewModel, BlendModeEnum blendMode)
        {
            ViewModel = viewModel;
            BlendMode = blendMode;
        }

        public object ViewModel { get; private set; }

        public BlendModeEnum BlendMode { get; private set; }
    }
}
