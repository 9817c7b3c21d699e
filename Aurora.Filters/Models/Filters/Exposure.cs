/*
 * Exposes the single "Exposure" effect as ExposureEffect, since C# forbids a member named like its
 * enclosing type.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public class Exposure : FilterModel
    {
        public Exposure(FiltersGroupModel preset, IFilterDTO filter)
            : base(preset, filter)
        {
        }

        public EffectModel ExposureEffect => GetEffect("Exposure");
    }
}
