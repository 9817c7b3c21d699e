/*
 * Presents an HSL filter model to the view as twenty-four slider view models, one for each pairing
 * of hue, saturation or luminance with eight colour ranges, plus three visibility flags. The
 * constructor stores the model and then runs Init, which builds every slider from the matching
 * model member. Init also hands three of this class's methods to the model as callbacks, so the
 * model can switch the hue, saturation and luminance flags on. GetModel gives back the same model
 * instance that was passed in.
 */
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class HSLViewModel : BaseFilterViewModel
    {
        /// <summary>
        /// The model is both the source of every slider's initial member and the owner of the
        /// visibility callbacks set in Init.
        /// </summary>
        private HSL _model;
        /// <summary>
        /// The three flags start false and are set to true only by the model's callbacks or by a
        /// caller using the public setters.
        /// </summary>
        private bool _isHueVisible;
        private bool _isSaturationVisible;
        private bool _isLuminanceVisible;

        public HSLViewModel(HSL model)
        {
            // The model must be stored before Init runs, because Init reads every slider member
            // from it and writes the callbacks back to it; a null model fails inside Init.
            _model = model;
            Init();
        }

        #region PROPERTIES

        public SliderViewModel HueRed { get; set; }
        public SliderViewModel HueOrange { get; set; }
        public SliderViewModel HueYellow { get; set; }
        public SliderViewModel HueGreen { get; set; }
        public SliderViewModel HueAqua { get; set; }
        public SliderViewModel HueBlue { get; set; }
        public SliderViewModel HuePurple { get; set; }
        public SliderViewModel HueMagenta { get; set; }
        public SliderViewModel SaturationRed { get; set; }
        public SliderViewModel SaturationOrange { get; set; }
        public SliderViewModel SaturationYellow { get; set; }
        public SliderViewModel SaturationGreen { get; set; }
        public SliderViewModel SaturationAqua { get; set; }
        public SliderViewModel SaturationBlue { get; set; }
        public SliderViewModel SaturationPurple { get; set; }
        public SliderViewModel SaturationMagenta { get; set; }
        public SliderViewModel LuminanceRed { get; set; }
        public SliderViewModel LuminanceOrange { get; set; }
        public SliderViewModel LuminanceYellow { get; set; }
        public SliderViewModel LuminanceGreen { get; set; }
        public SliderViewModel LuminanceAqua { get; set; }
        public SliderViewModel LuminanceBlue { get; set; }
        public SliderViewModel LuminancePurple { get; set; }
        public SliderViewModel LuminanceMagenta { get; set; }

        public bool IsHueVisible
        {
            get { return _isHueVisible; }
            // The setter raises the change notification on every assignment, even when the new
            // value equals the old one, so setting true twice notifies twice.
            set { _isHueVisible = value; RaisePropertyChanged(() => this.IsHueVisible); }
        }
        public bool IsSaturationVisible
        {
            get { return _isSaturationVisible; }
            set { _isSaturationVisible = value; RaisePropertyChanged(() => this.IsSaturationVisible); }
        }
        public bool IsLuminanceVisible
        {
            get { return _isLuminanceVisible; }
            set { _isLuminanceVisible = value; RaisePropertyChanged(() => this.IsLuminanceVisible); }
        }

        #endregion

        #region BASE METHODS

        /// <summary>
        /// Returns the stored model reference unchanged, so callers see the same object the sliders
        /// were built from.
        /// </summary>
        public override Aurora.Filters.Models.FilterModel GetModel()
        {
            return _model;
        }

        #endregion

        #region INIT

        private void Init()
        {
            HueRed = new SliderViewModel(_model.HueRed);
            HueOrange = new SliderViewModel(_model.HueOrange);
            HueYellow = new SliderViewModel(_model.HueYellow);
            HueGreen = new SliderViewModel(_model.HueGreen);
            HueAqua = new SliderViewModel(_model.HueAqua);
            HueBlue = new SliderViewModel(_model.HueBlue);
            HuePurple = new SliderViewModel(_model.HuePurple);
            HueMagenta = new SliderViewModel(_model.HueMagenta);
            SaturationRed = new SliderViewModel(_model.SaturationRed);
            SaturationOrange = new SliderViewModel(_model.SaturationOrange);
            SaturationYellow = new SliderViewModel(_model.SaturationYellow);
            SaturationGreen = new SliderViewModel(_model.SaturationGreen);
            SaturationAqua = new SliderViewModel(_model.SaturationAqua);
            SaturationBlue = new SliderViewModel(_model.SaturationBlue);
            SaturationPurple = new SliderViewModel(_model.SaturationPurple);
            SaturationMagenta = new SliderViewModel(_model.SaturationMagenta);
            LuminanceRed = new SliderViewModel(_model.LuminanceRed);
            LuminanceOrange = new SliderViewModel(_model.LuminanceOrange);
            LuminanceYellow = new SliderViewModel(_model.LuminanceYellow);
            LuminanceGreen = new SliderViewModel(_model.LuminanceGreen);
            LuminanceAqua = new SliderViewModel(_model.LuminanceAqua);
            LuminanceBlue = new SliderViewModel(_model.LuminanceBlue);
            LuminancePurple = new SliderViewModel(_model.LuminancePurple);
            LuminanceMagenta = new SliderViewModel(_model.LuminanceMagenta);

            // Plain assignment replaces any handler already stored in these model members, so the
            // model calls back only into the most recently constructed view model for it.
            _model.HSLSetHueVisible = OnHSLSetHueVisible;
            _model.HSLSetSaturationVisible = OnHSLSetSaturationVisible;
            _model.HSLSetLuminanceVisible = OnHSLSetLuminanceVisible;
        }

        #endregion

        #region LOGIC

        /// <summary>
        /// Each handler only sets its flag to true; none of the three clears a flag, and the
        /// setter's notification is what lets a bound view react.
        /// </summary>
        private void OnHSLSetHueVisible()
        {
            IsHueVisible = true;
        }

        private void OnHSLSetSaturationVisible()
        {
            IsSaturationVisible = true;
        }

        private void OnHSLSetLuminanceVisible()
        {
            IsLuminanceVisible = true;
        }

        #endregion
    }
}
