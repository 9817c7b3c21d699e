/*
 * Presents a filter's opacity as an IEffectModel slider on a 0 to 100 scale, while the filter DTO
 * and services work in 0 to 1. Values are multiplied by 100 when read from the DTO and divided by
 * 100 when sent. Dragging calls PreviewUpdateValue, which previews through the parent filter;
 * UpdateValue then commits the current Value and makes it the new original. IsValueChanged records
 * whether the value differs from the default of 100.
 */
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using System;
using System.Windows.Media;
using Common.Localizer.Helpers;
using Prism.Events;
using Common.Core.Events.DocumentEvents;
using Common.Core.DataModels.Parameters;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models
{
    public class OpacityModel : IEffectModel
    {
        /// <summary>
        /// Holds a percentage. With a DTO opacity of 0.75, Init sets it to 75, and UpdateValue
        /// later sends 75 / 100 = 0.75 back.
        /// </summary>
        private double _value;
        private double _originalValue;

        /// <summary>
        /// Held apart from _value and changed only through SetValueUI and SetValueModel, each of
        /// which raises its own event.
        /// </summary>
        private double _valueModel;
        private double _valueUI;

        private FilterModel ParentFilter { get; set; }
        public bool IsValueChanged { get; private set; }

        public event Action ValueChanged;
        public event Action ValueUIChanged;
        public event Action ValueModelChanged;

        public OpacityModel(FilterModel filter)
        {
            ParentFilter = filter;

            Init();
        }

        /// <summary>
        /// Both return null, and the displayed Name is translated on each read.
        /// </summary>
        public string ParamName { get { return null; } }
        public string EffectName { get { return null; } }
        public string Name { get { return TranslatorExtension.Translate("Amount"); } }
        public double MinValue { get { return 0; } }
        public double MaxValue { get { return 100; } }
        public double Default { get { return 100; } }

        public double OriginalValue
        {
            get { return _originalValue; }
            private set { _originalValue = value; }
        }

        public double Value
        {
            get { return _value; }
            // Any assignment marks the value as changed, even one equal to Default, unlike
            // SetVisualValue and Init, which compare against Default.
            set
            {
                _value = value;
                IsValueChanged = true;
                RaiseValueChanged();
            }
        }

        public double ValueUI
        {
            get
            {
                return _valueUI;
            }
            private set
            {
                _valueUI = value;
            }
        }

        public double ValueModel
        {
            get
            {
                return _valueModel;
            }
            private set
            {
                _valueModel = value;
            }
        }

        public Brush SliderBackground
        {
            get
            {
                // Builds a new brush on every read.
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4B5660"));
            }
        }

        /// <summary>
        /// Sends nextValue / 100 without storing it in _value. Once IsValueChanged is true this
        /// method never clears it, so previewing back to 100 leaves it set.
        /// </summary>
        public void PreviewUpdateValue(double nextValue)
        {
            ParentFilter.PreviewUpdateOpacity(ParentFilter.GetDTO().ID, nextValue / 100);
            if (!IsValueChanged)
            {
                IsValueChanged = (nextValue == Default) ? false : true;
            }
        }

        /// <summary>
        /// Rebuilds state from the parent filter's DTO, not from the passed effect, then notifies
        /// listeners.
        /// </summary>
        public void UpdateModel(IEffectDTO effect)
        {
            Init();
            RaiseValueChanged();
        }

        public void UpdateValue()
        {
            _originalValue = _value;
            ParentFilter.UpdateOpacity(ParentFilter.GetDTO().ID, _value / 100);
        }

        public void SetVisualValue(double value)
        {
            _value = value;
            _originalValue = value;
            IsValueChanged = (Value == Default) ? false : true;
            RaiseValueChanged();
        }

        /// <summary>
        /// Changes only local state; nothing reaches the parent filter until UpdateValue is called.
        /// </summary>
        public void Reset()
        {
            _value = Default;
            _originalValue = _value;
            IsValueChanged = false;
            RaiseValueChanged();
        }

        private void RaiseValueChanged()
        {
            ValueChanged?.Invoke();
        }

        private void Init()
        {
            _value = ParentFilter.GetDTO().Opacity * 100;
            _originalValue = _value;
            IsValueChanged = (Value == Default) ? false : true;
        }

        public void SetValueUI(double value)
        {
            _valueUI = value;
            ValueUIChanged?.Invoke();
        }

        public void SetValueModel(double value)
        {
            _valueModel = value;
            ValueModelChanged?.Invoke();
        }
    }
}
