/*
 * Exposes a ChannelMixer model as a grid of twelve sliders: for each of the red, green and blue
 * rows, one slider per red, green and blue input plus a constant. The constructor stores the model
 * and Init builds every slider from the model property of the same name, and GetModel returns that
 * stored model.
 */
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class ChannelMixerViewModel : BaseFilterViewModel
    {
        private ChannelMixer _model;

        public ChannelMixerViewModel(ChannelMixer model)
        {
            _model = model;
            // Init depends on _model being set first; a null model throws at the first property
            // read.
            Init();
        }

        public SliderViewModel RedRed { get; set; }
        public SliderViewModel RedGreen { get; set; }
        public SliderViewModel RedBlue { get; set; }
        public SliderViewModel RedConstant { get; set; }

        public SliderViewModel GreenRed { get; set; }
        public SliderViewModel GreenGreen { get; set; }
        public SliderViewModel GreenBlue { get; set; }
        public SliderViewModel GreenConstant { get; set; }
        public SliderViewModel BlueRed { get; set; }
        public SliderViewModel BlueGreen { get; set; }
        public SliderViewModel BlueBlue { get; set; }
        public SliderViewModel BlueConstant { get; set; }

        public override FilterModel GetModel()
        {
            return _model;
        }

        /// <summary>
        /// A slider property with no line here stays null, so every new property above needs a
        /// matching assignment.
        /// </summary>
        private void Init()
        {
            RedRed = new SliderViewModel(_model.RedRed);
            RedGreen = new SliderViewModel(_model.RedGreen);
            RedBlue = new SliderViewModel(_model.RedBlue);
            RedConstant = new SliderViewModel(_model.RedConstant);

            GreenRed = new SliderViewModel(_model.GreenRed);
            GreenGreen = new SliderViewModel(_model.GreenGreen);
            GreenBlue = new SliderViewModel(_model.GreenBlue);
            GreenConstant = new SliderViewModel(_model.GreenConstant);

            BlueRed = new SliderViewModel(_model.BlueRed);
            BlueGreen = new SliderViewModel(_model.BlueGreen);
            BlueBlue = new SliderViewModel(_model.BlueBlue);
            BlueConstant = new SliderViewModel(_model.BlueConstant);
        }
    }
}
