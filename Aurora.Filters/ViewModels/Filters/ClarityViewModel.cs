/*
 * Wraps a Clarity model in a single Amount slider built from the model's Amount property; GetModel
 * returns the stored model.
 */
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class ClarityViewModel : BaseFilterViewModel
    {
        private Clarity _model;

        public ClarityViewModel(Clarity model)
        {
            _model = model;
            // Init must follow the assignment because it reads _model.
            Init();
        }

        public SliderViewModel Amount { get; set; }

        public override FilterModel GetModel()
        {
            return _model;
        }

        private void Init()
        {
            Amount = new SliderViewModel(_model.Amount);
        }
    }
}
