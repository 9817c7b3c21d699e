/*
 * Wraps a CrossProcessing model in an effect-type combo box and an Amount slider; GetModel returns
 * the stored model.
 */
using System.Collections.Generic;
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class CrossProcessingViewModel : BaseFilterViewModel
    {
        private CrossProcessing _model;

        public CrossProcessingViewModel(CrossProcessing model)
        {
            _model = model;
            Init();
        }

        public ComboboxViewModel EffectType { get; set; }
        public SliderViewModel Amount { get; set; }

        public override FilterModel GetModel()
        {
            return _model;
        }

        private void Init()
        {
            // The base supplies the option list; the as cast gives null rather than throwing when
            // the data is not a List<string>, and that null is passed on to the combo box.
            List<string> effectTypes = GetExpandedEffectData("EffectType") as List<string>;
            EffectType = new ComboboxViewModel(_model.EffectType, effectTypes);
            Amount = new SliderViewModel(_model.Amount);
        }
    }
}
