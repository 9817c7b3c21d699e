using Common.Filters.Interfaces;

namespace Aurora.Filters.ViewModels.BaseEffects
{
    public class SliderViewModel : BaseEffectViewModel
    {
        /// <summary>
        /// Midpoint of the range, e.g. Minimum 0 and Maximum 100 give 50.
        /// </summary>
        public double Medium {
            get {
                return ((Minimum + Maximum) / 2);
            } }

        public SliderViewModel(IEffectModel model) : base(model)
        {
        }
    }
}
