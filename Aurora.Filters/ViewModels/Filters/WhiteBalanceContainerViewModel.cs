/*
 * Extends the preset panel with white balance controls. base(model) stores the container as the
 * preset model and subscribes to its preset name changes. The constructor then keeps the same
 * object under its own type to build the temperature and tint sliders and to drive the picker,
 * whose state is read from the model on every get.
 */
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;
using Prism.Commands;

namespace Aurora.Filters.ViewModels.Filters
{
    /// <summary>
    /// Panel part of the filters with white balance: the temperature and tint sliders, their
    /// presets and the picker toggle.
    /// </summary>
    public class WhiteBalanceContainerViewModel : BaseFilterPresetViewModel
    {
        private WhiteBalanceContainer _whiteBalanceModel;
        private DelegateCommand _togglePickerCommand;

        public WhiteBalanceContainerViewModel(WhiteBalanceContainer model) : base(model)
        {
            _whiteBalanceModel = model;

            Temperature = new SliderViewModel(_whiteBalanceModel.Temperature);
            Tint = new SliderViewModel(_whiteBalanceModel.Tint);
        }

        public SliderViewModel Temperature { get; set; }

        public SliderViewModel Tint { get; set; }

        public bool IsPickerMode
        {
            get { return _whiteBalanceModel.IsPickerMode; }
        }

        public DelegateCommand TogglePickerCommand
        {
            get { return _togglePickerCommand ?? (_togglePickerCommand = new DelegateCommand(TogglePickerCommandExecute)); }
        }

        private void TogglePickerCommandExecute()
        {
            _whiteBalanceModel.ToggleShowPicker();
            // IsPickerMode only reads the model, so this raise is what makes bindings pick up the
            // toggled state.
            RaisePropertyChanged(() => IsPickerMode);
        }
    }
}
