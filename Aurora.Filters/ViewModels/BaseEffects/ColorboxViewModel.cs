using Aurora.Filters.Models;

namespace Aurora.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// Colour box control; all behaviour comes from BaseEffectViewModel.
    /// </summary>
    public class ColorboxViewModel : BaseEffectViewModel
    {
        public ColorboxViewModel(EffectModel model) : base(model)
        {
        }
    }
}
