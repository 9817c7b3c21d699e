/*
 * Effect model whose value is an arbitrary object, OptionalData, rather than a number. The numeric
 * members of IEffectModel throw NotSupportedException. Edits are stored in the effect data, which
 * sets IsValueChanged and raises OptionalDataChanged. Sending to the parent filter is separate: a
 * preview passes candidate data without storing it, and UpdateValue commits what EffectData holds.
 */
using System;
using System.Windows.Media;
using Aurora.Filters.ViewModels;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Filters.Interfaces;

namespace Aurora.Filters.Models.Effects
{
    public class OptionalDataModel : IEffectModel
    {
        public event Action OptionalDataChanged = delegate { };
        public event Action OptionalDataReset = delegate { };
        public event Action ValueChanged = delegate { };
        public event Action ValueUIChanged = delegate { };
        public event Action ValueModelChanged = delegate { };
        internal IEffectDTO EffectData { get; private set; }
        internal FilterModel ParentFilter { get; }
        /// <summary>
        /// Set to true by the OptionalData setter and UpdateOptionalDataWithoutRaisingEvent, and
        /// cleared only by Reset; UpdateModel leaves it alone.
        /// </summary>
        public bool IsValueChanged { get; private set; }

        public OptionalDataModel(FilterModel filter, IEffectDTO effect)
        {
            ParentFilter = filter;
            EffectData = effect;
        }

        /// <summary>
        /// The interface Name gives the effect name, while the internal Name below reads
        /// EffectData.Name instead.
        /// </summary>
        string IEffectModel.Name => EffectData.EffectName;

        public string ParamName => EffectData.ParamName;

        public string EffectName => EffectData.EffectName;

        public double MinValue
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public double MaxValue
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public double Default
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public double OriginalValue
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        internal string Name => EffectData.Name;

        internal object OptionalDataDefault => EffectData.OptionalDataDefault;

        internal object OptionalData
        {
            get { return EffectData.OptionalData; }
            set
            {
                EffectData.OptionalData = value;
                IsValueChanged = true;
                RaiseOptionalDataChanged();
            }
        }



        public double Value
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public Brush SliderBackground
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public double ValueUI
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public double ValueModel
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Swaps in new effect data and notifies listeners, without touching IsValueChanged or the
        /// parent filter.
        /// </summary>
        public void UpdateModel(IEffectDTO effect)
        {
            EffectData = effect;
            RaiseOptionalDataChanged();
        }

        public void PreviewUpdateValue(object newOptionalData)
        {
            // The new data goes only to the parent filter; EffectData and IsValueChanged stay
            // unchanged here.
            ParentFilter.PreviewSetOptionalData(EffectData, newOptionalData);
        }

        public void UpdateValue()
        {
            // Sends whatever EffectData holds now, so new data must be stored first through
            // OptionalData or UpdateOptionalDataWithoutRaisingEvent.
            ParentFilter.SetOptionalDataEffect(EffectData);
        }

        public void SetVisualValue(double value)
        {
            // Empty body for protection in types switching.
        }

        public void Reset()
        {
            // Restores the default locally and raises OptionalDataChanged; the parent filter is
            // not notified.
            EffectData.OptionalData = EffectData.OptionalDataDefault;
            IsValueChanged = false;
            RaiseOptionalDataChanged();
        }

        #region notifiers

        private void RaiseOptionalDataChanged()
        {
            OptionalDataChanged?.Invoke();
        }

        #endregion

        /// <summary>
        /// Same store as the OptionalData setter but with no OptionalDataChanged, for callers that
        /// must not trigger listeners.
        /// </summary>
        public void UpdateOptionalDataWithoutRaisingEvent(object value)
        {
            EffectData.OptionalData = value;
            IsValueChanged = true;
        }

        public void PreviewUpdateValue(double nextValue)
        {
            throw new NotSupportedException();
        }

        public void SetValueUI(double value)
        {
            throw new NotSupportedException();
        }

        public void SetValueModel(double value)
        {
            throw new NotSupportedException();
        }
    }
}
