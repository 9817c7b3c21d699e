/*
 * Builds the effect model that matches an effect DTO's EffectType. The owning filter and the DTO
 * go to the new model's constructor.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using System;

namespace Aurora.Filters.Models.Factories
{
    static class FactoryEffects
    {                               
        internal static IEffectModel GetEffect(FilterModel parent, IEffectDTO effect)
        {
            // Only Slider, ComboBox and OptionalData are mapped. Any other EffectType throws
            // NotImplementedException, including an enum member added later, so a new effect kind
            // needs its own case here.
            switch (effect.EffectType)
            {
                case Common.Infrastructure.Enums.Effects.Slider:
                    return new SliderModel(parent, effect);
                case Common.Infrastructure.Enums.Effects.ComboBox:
                    return new ComboBoxModel(parent, effect);         
                case Common.Infrastructure.Enums.Effects.OptionalData:
                    return new OptionalDataModel(parent, effect);                
                default:
                    throw new NotImplementedException("Type effect not implemented.");
            }
        }

       
    }
}
