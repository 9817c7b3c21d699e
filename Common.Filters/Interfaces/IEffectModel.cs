using System;
using Common.Core.Interfaces.Filters;

namespace Common.Filters.Interfaces
{
    /// <summary>
    /// One effect of a filter as the effect controls see it: its range and default, the current
    /// and last committed values, and the calls that preview, commit and reset them.
    /// </summary>
    public interface IEffectModel
    {
        event Action ValueChanged;
        event Action ValueUIChanged;
        event Action ValueModelChanged;

        string Name { get; }
        string ParamName { get; }
        string EffectName { get; }
        double MinValue { get; }
        double MaxValue { get; }
        double Default { get; }
        double OriginalValue { get; }
        double Value { get; set; }
        double ValueUI { get; }
        double ValueModel { get; }
        System.Windows.Media.Brush SliderBackground { get; }
        bool IsValueChanged { get; }

        void PreviewUpdateValue(double nextValue);
        void UpdateModel(IEffectDTO effect);
        void UpdateValue();
        void SetVisualValue(double value);
        void Reset();
        void SetValueUI(double value);
        void SetValueModel(double value);
    }
}
