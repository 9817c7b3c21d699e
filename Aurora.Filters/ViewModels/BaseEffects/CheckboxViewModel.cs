using Aurora.Filters.Models;

namespace Aurora.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// Checkbox control; all behaviour comes from BaseEffectViewModel.
    /// </summary>
    public class CheckboxViewModel : BaseEffectViewModel
    {
        public CheckboxViewModel(EffectModel model) : base(model)
        {
        }
    }
}
