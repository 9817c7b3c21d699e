/*
 * Presents an Orton effect filter model as one combo box and five slider view models. Init builds
 * the combo box from the model's type member together with a list of choices looked up by the key
 * "OrtonType" through the inherited GetExpandedEffectData. It then builds the sliders from the
 * matching model members. GetModel returns the stored model.
 */
using System.Collections.Generic;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class OrtonEffectViewModel : BaseFilterViewModel
    {
        private OrtonEffect _model;

        public OrtonEffectViewModel(OrtonEffect model)
        {
            _model = model;
            Init();
        }

        public ComboboxViewModel OrtonType { get; set; }
        public SliderViewModel Amount { get; set; }
        public SliderViewModel Softness { get; set; }
        public SliderViewModel Brightness { get; set; }
        public SliderViewModel Contrast { get; set; }
        public SliderViewModel Saturation { get; set; }

        public override Aurora.Filters.Models.FilterModel GetModel()
        {
            return _model;
        }

        private void Init()
        {
            // The `as` cast yields null when the looked-up value is not a List<string>, and that
            // null is passed on to the combo box unchanged.
            var list = this.GetExpandedEffectData("OrtonType") as List<string>;
            OrtonType = new ComboboxViewModel(_model.OrtonType, list);
            Amount = new SliderViewModel(_model.Amount);
            Softness = new SliderViewModel(_model.Softness);
            Brightness = new SliderViewModel(_model.Brightness);
            Contrast = new SliderViewModel(_model.Contrast);
            Saturation = new SliderViewModel(_model.Saturation);
        }
    }
}
