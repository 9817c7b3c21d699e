/*
 * Presents a microstructure filter model as amount and softness slider view models, building them
 * only when the model exists and has at least one entry in its Effects collection. GetModel
 * returns whatever model was passed in, null included.
 */
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class MicrostructureViewModel : BaseFilterViewModel
    {
        private Microstructure _model;

        public MicrostructureViewModel(Microstructure model)
        {
            _model = model;
            // Short-circuiting means Effects is read only when model is non-null; in either
            // early-return case Init is skipped and both slider properties stay null.
            if (model == null || model.Effects.Count == 0)
            {
                return;
            }
            Init();
        }

        public SliderViewModel Amount { get; set; }
        public SliderViewModel Softness { get; set; }

        public override Aurora.Filters.Models.FilterModel GetModel()
        {
            return _model;
        }

        private void Init()
        {
            Amount = new SliderViewModel(_model.Amount);
            Softness = new SliderViewModel(_model.Softness);
        }
    }
}
