/*
 * Wraps one effect record from a filter as a slider model. It keeps the current value, the last
 * committed value and a flag telling whether the current value differs from the effect's default.
 * Live slider moves go through PreviewUpdateValue to the parent filter without touching the stored
 * value, while UpdateValue commits the stored value and forwards it through the parent filter.
 * SetVisualValue and UpdateModel take values pushed back from the data side and raise
 * ValueChanged, which preset tracking listens to. ValueUI and ValueModel are separate converted
 * views of a value, each with its own change event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;

namespace Aurora.Filters.Models
{
    public class EffectModel : IEffectModel
    {
        /// <summary>
        /// UpdateModel replaces this record, and the descriptive properties read through it, so
        /// they always reflect the latest record.
        /// </summary>
        private IEffectDTO EffectData { get; set; }
        private FilterModel ParentFilter { get; set; }

        /// <summary>
        /// Current value. It differs from _originalValue only between a Value set and the next
        /// UpdateValue, SetVisualValue or Reset.
        /// </summary>
        private double _value = 0;
        private double _valueUI = 0;
        private double _valueModel = 0;

        private double _originalValue = 0;
        private Brush _sliderBackground;

        /// <summary>
        /// True when the last value checked differs from Default, not from OriginalValue. Preview
        /// calls set it too, so it can describe a value that was never stored.
        /// </summary>
        public bool IsValueChanged { get; private set; }

        public event Action ValueChanged;
        public event Action ValueUIChanged;
        public event Action ValueModelChanged;


        public EffectModel(FilterModel filter, IEffectDTO effect)
        {
            ParentFilter = filter;
            EffectData = effect;

            _value = EffectData.Value;
            _originalValue = EffectData.Value;
            _sliderBackground = GetSliderBackground(EffectData.SliderBackgroundList);
            // Example: a stored 25 against Default 0 gives true, and 0 against 0 gives false. The
            // comparison is exact, with no tolerance.
            IsValueChanged = Value != Default ? true : false;
        }

        public string ParamName
        {
            get { return EffectData.ParamName; }
        }

        public string EffectName
        {
            get { return EffectData.EffectName; }
        }

        public string Name
        {
            get { return EffectData.Name; }
        }

        public double MinValue
        {
            get { return EffectData.MinValue; }
        }

        public double MaxValue
        {
            get { return EffectData.MaxValue; }
        }

        public double Default
        {
            get { return EffectData.Default; }
        }

        public double OriginalValue
        {
            get { return _originalValue; }
            private set { _originalValue = value; }
        }


        public Brush SliderBackground
        {
            get { return _sliderBackground; }
        }

        public double Value
        {
            get { return _value; }
            set
            {
                // Setting Value stores it locally and notifies listeners but does not reach the
                // parent filter; UpdateValue commits it.
                _value = value;
                SetIsValueChanged(_value);
                RaiseValueChanged();
            }
        }

        public double ValueUI
        {
            get { return _valueUI; }
            private set
            {
                _valueUI = value;
            }
        }

        public double ValueModel
        {
            get { return _valueModel; }
            private set
            {
                _valueModel = value;
            }
        }

        public void PreviewUpdateValue(double nextValue)
        {
            // The preview value goes upward without being stored, so Value and OriginalValue stay
            // as they were and only the changed flag follows the preview.
            ParentFilter.PreviewUpdateValue(EffectData, nextValue);
            SetIsValueChanged(nextValue);
        }

        public void UpdateModel(IEffectDTO effect)
        {
            EffectData = effect;
            SetVisualValue(effect.Value);
        }

        public void UpdateValue()
        {
            // Marks the stored value as committed, then hands it to the parent filter together
            // with the current effect record. No ValueChanged is raised here.
            _originalValue = _value;
            SetIsValueChanged(_value);
            ParentFilter.UpdateEffect(EffectData, _value);
        }

        public void SetVisualValue(double value)
        {
            // Returns early without raising the event when both the current and the original value
            // already equal the pushed value. Pushing back a just-committed value is therefore
            // silent.
            if (_value == value &&
                _originalValue == value)
            {
                return;
            }

            _value = value;
            _originalValue = value;
            SetIsValueChanged(Value);
            RaiseValueChanged();
        }

        private void SetIsValueChanged(double newValue)
        {
            IsValueChanged = newValue != Default ? true : false;
        }

        public void Reset()
        {
            // Uses the current record's Default. Listeners are notified, but the parent filter is
            // not called; FilterModel.Reset asks the group to reset the whole filter.
            _value = EffectData.Default;
            _originalValue = _value;

            IsValueChanged = false;
            RaiseValueChanged();
        }

        private void RaiseValueChanged()
        {
            ValueChanged?.Invoke();
        }

        /// <summary>
        /// Builds the brush from the color list. A null or empty list gives a solid brush of a
        /// fixed default color, and one color gives a solid brush. Two or more give a gradient with
        /// evenly spaced stops, since len is at least 2 here and len - 1 is never zero. Example:
        /// three colors get offsets 0, 0.5 and 1. In the gradient case, an entry that fails to
        /// convert is skipped, and the other stops keep their offsets.
        /// </summary>
        private Brush GetSliderBackground(List<string> colorsList)
        {
            var defaultColor = "#4B5660";

            Color result = (Color)ColorConverter.ConvertFromString(defaultColor);

            if (colorsList == null || colorsList.Count == 0)
            {
                return new SolidColorBrush(result);
            }

            var len = colorsList.Count;
            if (len == 1)
            {
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorsList[0]));
            }


            LinearGradientBrush lnBrush = new LinearGradientBrush();

            for (int i = 0; i < len; i++)
            {
                try
                {
                    lnBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString(colorsList[i]), ((double)i / (len - 1))));
                }
                catch (Exception)
                {
                    continue;
                }
            }

            return lnBrush;
        }

        /// <summary>
        /// Applies the record's converter to UI when there is one; otherwise the value is copied as
        /// is. ValueUIChanged fires in both cases.
        /// </summary>
        public void SetValueUI(double value)
        {
            if (EffectData == null ||
                this.EffectData.ConverterToUI == null)
            {
                this.ValueUI = value;
            }
            else
            {
                this.ValueUI = EffectData.ConverterToUI(value, EffectData);
            }

            this.ValueUIChanged?.Invoke();
        }

        /// <summary>
        /// Same pattern as SetValueUI, using the UI-to-model converter and ValueModelChanged.
        /// </summary>
        public void SetValueModel(double value)
        {
            if (EffectData == null ||
                this.EffectData.ConverterFromUIToModel == null)
            {
                this.ValueModel = value;
            }
            else
            {
                this.ValueModel = EffectData.ConverterFromUIToModel(value, EffectData);
            }

            this.ValueModelChanged?.Invoke();
        }
    }
}
