/*
 * Presents a highlights and shadows filter model as two slider view models built from the matching
 * model members. The constructor stores the model before Init reads from it, and GetModel returns
 * that same instance.
 */
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class HighlightsShadowsViewModel : BaseFilterViewModel
    {
        private HighlightsShadows _model;

        public HighlightsShadowsViewModel(HighlightsShadows model)
        {
            _model = model;
            Init();
        }

        public SliderViewModel Highlights { get; set; }
        public SliderViewModel Shadows { get; set; }

        public override Aurora.Filters.Models.FilterModel GetModel()
        {
            return _model;
        }

        private void Init()
        {
            // A null model passed to the constructor fails here on the first member access.
            Highlights = new SliderViewModel(_model.Highlights);
            Shadows = new SliderViewModel(_model.Shadows);
        }
    }
}
