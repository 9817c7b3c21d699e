/*
 * Wraps a black-and-white conversion preset model for binding by giving each of its twenty
 * adjustable values its own SliderViewModel. The constructor hands the model to the base preset
 * view model, then Init builds every slider from the matching model property, read through the
 * _model accessor. GetModel returns that same model, so a caller works with the one object the
 * sliders were built from.
 */
using Common.MVVM;
using Aurora.Filters.ViewModels.BaseEffects;
using Aurora.Filters.Models.Filters;

namespace Aurora.Filters.ViewModels.Filters
{
    public class BWConversionViewModel : BaseFilterPresetViewModel
    {
        #region [ Model ]

        /// <summary>
        /// Reads the base class's preset field on each access; the "as" cast yields null rather
        /// than throwing when that field does not hold a BWConversion.
        /// </summary>
        private BWConversion _model
        {
            get { return _filterPresetModel as BWConversion; }
        }

        #endregion
        
        #region [ Properties ]

        /// <summary>
        /// Six saturation and six luminance sliders, one per hue, followed by eight tonal sliders,
        /// which make twenty in all.
        /// </summary>
        public SliderViewModel SaturationRed { get; set; }
        public SliderViewModel SaturationYellow { get; set; }
        public SliderViewModel SaturationGreen { get; set; }
        public SliderViewModel SaturationCyan { get; set; }
        public SliderViewModel SaturationBlue { get; set; }
        public SliderViewModel SaturationViolet { get; set; }
        public SliderViewModel LuminanceRed { get; set; }
        public SliderViewModel LuminanceYellow { get; set; }
        public SliderViewModel LuminanceGreen { get; set; }
        public SliderViewModel LuminanceCyan { get; set; }
        public SliderViewModel LuminanceBlue { get; set; }
        public SliderViewModel LuminanceViolet { get; set; }
        public SliderViewModel Exposure { get; set; }
        public SliderViewModel Contrast { get; set; }
        public SliderViewModel Highlights { get; set; }
        public SliderViewModel Shadows { get; set; }
        public SliderViewModel Whites { get; set; }
        public SliderViewModel Blacks { get; set; }
        public SliderViewModel Clarity { get; set; }
        public SliderViewModel Amount { get; set; }

        #endregion [ Properties ]

        #region [ Ctor, Init ]

        public BWConversionViewModel(BWConversion model) : base(model)
        {
            // C# runs base(model) before this body, so Init reads _model only after the base
            // constructor has finished.
            Init();
        }

        #endregion

        #region [ Members ]

        /// <summary>
        /// Returns the result of the _model cast, so this is null whenever that cast fails.
        /// </summary>
        public override Models.FilterModel GetModel()
        {
            return _model;
        }

        /// <summary>
        /// Each slider is built from one model property at construction; reassigning a property
        /// later replaces the slider but leaves the model untouched.
        /// </summary>
        private void Init()
        {
            SaturationRed = new SliderViewModel(_model.SaturationRed);
            SaturationYellow = new SliderViewModel(_model.SaturationYellow);
            SaturationGreen = new SliderViewModel(_model.SaturationGreen);
            SaturationCyan = new SliderViewModel(_model.SaturationCyan);
            SaturationBlue = new SliderViewModel(_model.SaturationBlue);
            SaturationViolet = new SliderViewModel(_model.SaturationViolet);
            LuminanceRed = new SliderViewModel(_model.LuminanceRed);
            LuminanceYellow = new SliderViewModel(_model.LuminanceYellow);
            LuminanceGreen = new SliderViewModel(_model.LuminanceGreen);
            LuminanceCyan = new SliderViewModel(_model.LuminanceCyan);
            LuminanceBlue = new SliderViewModel(_model.LuminanceBlue);
            LuminanceViolet = new SliderViewModel(_model.LuminanceViolet);
            Exposure = new SliderViewModel(_model.Exposure);
            Contrast = new SliderViewModel(_model.Contrast);
            Highlights = new SliderViewModel(_model.Highlights);
            Shadows = new SliderViewModel(_model.Shadows);
            Whites = new SliderViewModel(_model.Whites);
            Blacks = new SliderViewModel(_model.Blacks);
            Clarity = new SliderViewModel(_model.Clarity);
            Amount = new SliderViewModel(_model.Amount);
        }

        #endregion
    }
}
