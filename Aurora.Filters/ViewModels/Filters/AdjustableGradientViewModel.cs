/*
 * Wraps an AdjustableGradient model in eleven slider view models, four for the top, four for the
 * bottom and three for the orientation, so a view can bind each setting. The constructor stores
 * the model and then builds every slider from the matching model property. GetModel hands back the
 * same model instance the constructor received.
 */
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Aurora.Filters.ViewModels.Filters
{
    public class AdjustableGradientViewModel : BaseFilterViewModel
    {
        private AdjustableGradient _model;

        public AdjustableGradientViewModel(AdjustableGradient model)
        {
            _model = model;
            // Init reads _model, so it has to run after the assignment above; a null model makes
            // the first property read in Init throw.
            Init();
        }

        public SliderViewModel TopExposure{ get; set; }
        public SliderViewModel TopContrast { get; set; }
        public SliderViewModel TopVibrance { get; set; }
        public SliderViewModel TopWarmth { get; set; }

        public SliderViewModel BottomExposure { get; set; }
        public SliderViewModel BottomContrast { get; set; }
        public SliderViewModel BottomVibrance { get; set; }
        public SliderViewModel BottomWarmth { get; set; }

        public SliderViewModel OrientationBlend { get; set; }
        public SliderViewModel OrientationShift { get; set; }
        public SliderViewModel OrientationRotation { get; set; }

        public override FilterModel GetModel()
        {
            return _model;
        }

        private void Init()
        {
            TopExposure = new SliderViewModel(_model.TopExposure);
            TopContrast = new SliderViewModel(_model.TopContrast);
            TopVibrance = new SliderViewModel(_model.TopVibrance);
            TopWarmth = new SliderViewModel(_model.TopWarmth);

            BottomExposure = new SliderViewModel(_model.BottomExposure);
            BottomContrast = new SliderViewModel(_model.BottomContrast);
            BottomVibrance = new SliderViewModel(_model.BottomVibrance);
            BottomWarmth = new SliderViewModel(_model.BottomWarmth);

            OrientationBlend = new SliderViewModel(_model.OrientationBlend);
            // OrientationShift is built from the model's HorizontalShift property, so the
            // view-model name and the model name differ here.
            OrientationShift = new SliderViewModel(_model.HorizontalShift);
            OrientationRotation = new SliderViewModel(_model.OrientationRotation);
        }
    }
}
