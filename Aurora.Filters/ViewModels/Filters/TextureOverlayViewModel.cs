/*
 * Wraps a texture overlay model for its panel. The constructor stores the model, then Init builds
 * a texture loader view model, amount and zoom sliders, a keep-aspect-ratio checkbox and
 * horizontal and vertical flip toggle view models, each from the model's part of the same name.
 * The shared base members reach the model through GetModel.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    /// <summary>
    /// Texture overlay panel: the texture picker, amount and zoom sliders, a keep-aspect-ratio
    /// checkbox and two flip toggles.
    /// </summary>
    public class TextureOverlayViewModel : BaseFilterViewModel {
        #region Fields

        private TextureOverlay _model;

        #endregion

        #region Constructors

        public TextureOverlayViewModel(TextureOverlay model) {
            // Stored before Init because Init reads all six parts from it; a null model fails
            // there.
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

        public TextureLoaderViewModel Texture {
            get; set;
        }

        public SliderViewModel Amount {
            get; set;
        }

        public SliderViewModel Zoom {
            get; set;
        }

        public CheckboxViewModel KeepAspectRatio {
            get; set;
        }

        public ToggleButtonViewModel FlipH {
            get; set;
        }

        public ToggleButtonViewModel FlipV {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Each view model is made once here, and the auto-properties raise no change when set, so
        /// the panel binds to these instances.
        /// </summary>
        private void Init() {
            Texture = new TextureLoaderViewModel(_model.Texture);
            Amount = new SliderViewModel(_model.Amount);
            Zoom = new SliderViewModel(_model.Zoom);
            KeepAspectRatio = new CheckboxViewModel(_model.KeepAspectRatio);
            FlipH = new ToggleButtonViewModel(_model.FlipH);
            FlipV = new ToggleButtonViewModel(_model.FlipV);
        }
        #endregion
    }
}
