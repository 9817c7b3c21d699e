using System;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Loupedeck.Models
{
    using Filters = Common.Infrastructure.Enums.Filters;

    /// <summary>
    /// One filter parameter of the current layer, turned by a console dial.
    /// </summary>
    internal class LoupedeckEffect
    {
        /// <summary>
        /// Dial steps that cross the whole range of a parameter.
        /// </summary>
        private const double STEPS_PER_RANGE = 100.0;

        private readonly IEffectDTO _effect;
        private readonly IImageDocument _document;

        public LoupedeckEffect(IEffectDTO effect, IImageDocument document, string filterName, Filters filterType)
        {
            _effect = effect;
            _document = document;
            FilterName = filterName;
            FilterType = filterType;
        }

        public string FilterName { get; }

        public Filters FilterType { get; }

        public string ParamName => _effect.ParamName;

        /// <summary>
        /// Moves the value by the dial delta, kept inside the parameter's range, and writes a
        /// history step.
        /// </summary>
        public void SetValue(int delta)
        {
            double step = (_effect.MaxValue - _effect.MinValue) / STEPS_PER_RANGE;
            double value = Math.Max(_effect.MinValue, Math.Min(_effect.MaxValue, _effect.Value + delta * step));
            _document.FiltersService.UpdateEffect(FilterName, _effect, value);
        }

        public void ResetValue()
        {
            _document.FiltersService.UpdateEffect(FilterName, _effect, _effect.Default);
        }
    }
}
