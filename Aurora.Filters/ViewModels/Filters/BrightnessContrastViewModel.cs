/*
 * Wraps a BrightnessContrast model in two sliders built from its Brightness and Contrast
 * properties; GetModel returns the same model the constructor stored.
 */
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class BrightnessContrastViewModel : BaseFilterViewModel
    {
        private BrightnessContrast _model;

        public BrightnessContrastViewModel(BrightnessContrast model)
        {
            _model = model;
            // Init reads _model, so it must come after the assignment.
            Init();
        }

        public SliderViewModel Brightness { get; set; }
        public SliderViewModel Contrast { get; set; }
        
        public override FilterModel GetModel()
        {
            return _model;
        }

        private void Init()
        {
            Brightness = new SliderViewModel(_model.Brightness);
            Contrast = new SliderViewModel(_model.Contrast);
        }
    }
}
