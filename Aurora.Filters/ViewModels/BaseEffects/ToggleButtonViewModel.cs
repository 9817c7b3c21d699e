using Aurora.Filters.Models;

namespace Aurora.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// Toggle button control; all behaviour comes from BaseEffectViewModel.
    /// </summary>
    public class ToggleButtonViewModel : BaseEffectViewModel
    {
        public ToggleButtonViewModel(EffectModel model) : base(model)
        {
        }
    }
}
