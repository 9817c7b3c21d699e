using System.Windows.Media;
using Common.Filters.Interfaces;
using Common.MVVM;
using Prism.Commands;

namespace Aurora.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// Base of the effect controls. It shows one effect model: the range, default and background
    /// come from the model, Value follows the model's ValueChanged, PreviewValueCommand only
    /// previews a value and UpdateValueCommand stores and commits it.
    /// </summary>
    public class BaseEffectViewModel : ObservableItem
    {
        protected IEffectModel _model;

        private DelegateCommand<double?> _previewValueCommand;
        private DelegateCommand<double?> _updateValueCommand;

        public BaseEffectViewModel(IEffectModel model)
        {
            _model = model;
            _model.ValueChanged += OnModelValueChanged;
        }

        public string Name
        {
            get { return _model.Name; }
        }

        public double Minimum
        {
            get { return _model.MinValue; }
        }

        public double Maximum
        {
            get { return _model.MaxValue; }
        }

        public double Default
        {
            get { return _model.Default; }
        }

        public Brush SliderBackground
        {
            get { return _model.SliderBackground; }
        }

        public bool IsValueChanged
        {
            get { return _model.IsValueChanged; }
        }

        /// <summary>
        /// Setting the value stores it in the model without committing it to the filter.
        /// </summary>
        public double Value
        {
            get { return _model.Value; }
            set
            {
                if (_model.Value != value)
                {
                    _model.Value = value;
                }
            }
        }

        public DelegateCommand<double?> PreviewValueCommand
        {
            get { return _previewValueCommand ?? (_previewValueCommand = new DelegateCommand<double?>(PreviewValueCommandExecute)); }
        }

        public DelegateCommand<double?> UpdateValueCommand
        {
            get { return _updateValueCommand ?? (_updateValueCommand = new DelegateCommand<double?>(UpdateValueCommandExecute)); }
        }

        /// <summary>
        /// Stores and commits the effect's default value.
        /// </summary>
        public void SetDefaultValue()
        {
            UpdateValueCommandExecute(_model.Default);
        }

        private void PreviewValueCommandExecute(double? value)
        {
            if (!value.HasValue)
                return;

            _model.PreviewUpdateValue(value.Value);
            RaisePropertyChanged(() => IsValueChanged);
        }

        private void UpdateValueCommandExecute(double? value)
        {
            if (!value.HasValue)
                return;

            _model.Value = value.Value;
            _model.UpdateValue();
            RaisePropertyChanged(() => IsValueChanged);
        }

        private void OnModelValueChanged()
        {
            RaisePropertyChanged(() => Value);
            RaisePropertyChanged(() => IsValueChanged);
        }
    }
}
