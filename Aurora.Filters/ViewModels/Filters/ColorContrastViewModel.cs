/*
 * Wraps a ColorContrast model in four sliders, hue, color-contrast effect, brightness and
 * contrast, each built from the model property of the same name; GetModel returns the stored
 * model.
 */
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class ColorContrastViewModel : BaseFilterViewModel
    {
        private ColorContrast _model;

        public ColorContrastViewModel(ColorContrast model)
        {
            _model = model;
            // Init reads _model, so it must run after the assignment; a null model throws inside
            // Init.
            Init();
        }

        public SliderViewModel Hue { get; set; }
        public SliderViewModel ColorContrastEffect{ get; set; }
        public SliderViewModel Brightness { get; set; }
        public SliderViewModel Contrast { get; set; }

        public override FilterModel GetModel()
        {
            return _model;
        }

        private void Init()
        {
            Hue = new SliderViewModel(_model.Hue);
            ColorContrastEffect = new SliderViewModel(_model.ColorContrastEffect);
            Brightness = new SliderViewModel(_model.Brightness);
            Contrast = new SliderViewModel(_model.Contrast);
        }
    }
}
