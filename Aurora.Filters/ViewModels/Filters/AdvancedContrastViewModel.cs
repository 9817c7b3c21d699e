/*
 * Exposes an AdvancedContrast model as six sliders, a level and a balance for each of highlights,
 * midtones and shadows. The constructor stores the model and Init builds each slider from the
 * same-named model property. GetModel returns that stored model.
 */
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class AdvancedContrastViewModel : BaseFilterViewModel
    {
        private AdvancedContrast _model;

        public AdvancedContrastViewModel(AdvancedContrast model)
        {
            _model = model;
            // Init must follow the assignment because every slider is read off _model.
            Init();
        }

        public SliderViewModel Highlights { get; set; }
        public SliderViewModel BalanceHighlights { get; set; }

        public SliderViewModel Midtones { get; set; }
        public SliderViewModel BalanceMidtones { get; set; }

        public SliderViewModel Shadows { get; set; }
        public SliderViewModel BalanceShadows { get; set; }

        public override FilterModel GetModel()
        {
            return _model;
        }

        private void Init()
        {
            Highlights = new SliderViewModel(_model.Highlights);
            BalanceHighlights = new SliderViewModel(_model.BalanceHighlights);

            Midtones = new SliderViewModel(_model.Midtones);
            BalanceMidtones = new SliderViewModel(_model.BalanceMidtones);

            Shadows = new SliderViewModel(_model.Shadows);
            BalanceShadows = new SliderViewModel(_model.BalanceShadows);
        }
    }
}
