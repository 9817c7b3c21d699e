using System.Collections.Generic;
using Aurora.Filters.Models;

namespace Aurora.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// Drop-down control. Values holds the option texts and notifies only when a different list
    /// instance is assigned.
    /// </summary>
    public class ComboboxViewModel : BaseEffectViewModel
    {
        private List<string> _values;
        public List<string> Values
        {
            get => _values;
            set
            {
                if (_values != value)
                {
                    _values = value;
                    RaisePropertyChanged(() => Values);
                }
            }
        }

        public ComboboxViewModel(EffectModel model, List<string> values) : base(model)
        {
            Values = values;
        }
    }

    
}
