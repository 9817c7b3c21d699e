/*
 * Presents an image radiance filter model as six slider view models, one for each of the model's
 * amount, smoothness, brightness, warmth, vividness and shadows members. The constructor stores
 * the model and then calls Init to build the sliders, and GetModel returns the stored instance.
 */
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class ImageRadianceViewModel : BaseFilterViewModel
    {
        private ImageRadiance _model;

        public ImageRadianceViewModel(ImageRadiance model)
        {
            _model = model;
            Init();
        }

        public SliderViewModel Amount { get; set; }
        public SliderViewModel Smoothness { get; set; }
        public SliderViewModel Brightness { get; set; }
        public SliderViewModel Warmth { get; set; }
        public SliderViewModel Vividness { get; set; }
        public SliderViewModel Shadows { get; set; }

        public override Aurora.Filters.Models.FilterModel GetModel()
        {
            return _model;
        }

        private void Init()
        {
            // Sliders are created in a different order than the properties are declared; each one
            // reads only its own model member, so the order has no effect within this method.
            Amount = new SliderViewModel(_model.Amount);
            Smoothness = new SliderViewModel(_model.Smoothness);
            Brightness = new SliderViewModel(_model.Brightness);
            Shadows = new SliderViewModel(_model.Shadows);
            Vividness = new SliderViewModel(_model.Vividness);
            Warmth = new SliderViewModel(_model.Warmth);
        }
    }
}
