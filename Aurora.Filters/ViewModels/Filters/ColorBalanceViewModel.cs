/*
 * Exposes a ColorBalance model as nine sliders, a red, green and blue slider for each of shadows,
 * midtones and highlights. The constructor stores the model, Init builds each slider from the
 * same-named model property, and GetModel returns the stored instance.
 */
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class ColorBalanceViewModel : BaseFilterViewModel
    {
        private ColorBalance _model;

        public ColorBalanceViewModel(ColorBalance model)
        {
            _model = model;
            // Init reads _model, so the assignment has to come first; a null model throws on the
            // first read.
            Init();
        }

        public SliderViewModel ShadowsRed { get; set; }
        public SliderViewModel ShadowsGreen { get; set; }
        public SliderViewModel ShadowsBlue { get; set; }
        public SliderViewModel MidtonesRed { get; set; }
        public SliderViewModel MidtonesGreen { get; set; }
        public SliderViewModel MidtonesBlue { get; set; }
        public SliderViewModel HighlightsRed { get; set; }
        public SliderViewModel HighlightsGreen { get; set; }
        public SliderViewModel HighlightsBlue { get; set; }

        public override FilterModel GetModel()
        {
            return _model;
        }

        /// <summary>
        /// Each slider property stays null until its assignment here runs, so bindings only see
        /// them once construction has finished.
        /// </summary>
        private void Init()
        {
            ShadowsRed = new SliderViewModel(_model.ShadowsRed);
            ShadowsGreen = new SliderViewModel(_model.ShadowsGreen);
            ShadowsBlue = new SliderViewModel(_model.ShadowsBlue);
            MidtonesRed = new SliderViewModel(_model.MidtonesRed);
            MidtonesGreen = new SliderViewModel(_model.MidtonesGreen);
            MidtonesBlue = new SliderViewModel(_model.MidtonesBlue);
            HighlightsRed = new SliderViewModel(_model.HighlightsRed);
            HighlightsGreen = new SliderViewModel(_model.HighlightsGreen);
            HighlightsBlue = new SliderViewModel(_model.HighlightsBlue);
        }
    }
}
