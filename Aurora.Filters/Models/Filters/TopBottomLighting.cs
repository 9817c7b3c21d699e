/*
 * Exposes the top and bottom lighting filter's six adjustments. Each is fetched through the base
 * GetEffect by a label identical to its property name, so the strings must match the effect labels
 * exactly.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class TopBottomLighting : FilterModel
    {
        public TopBottomLighting(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }

        public EffectModel Top
        {
            get { return GetEffect("Top"); }
        }

        public EffectModel Bottom
        {
            get { return GetEffect("Bottom"); }
        }

        public EffectModel Blend
        {
            get { return GetEffect("Blend"); }
        }

        public EffectModel HorizontalShift
        {
            get { return GetEffect("HorizontalShift"); }
        }

        public EffectModel VerticalShift
        {
            get { return GetEffect("VerticalShift"); }
        }

        public EffectModel Rotation
        {
            get { return GetEffect("Rotation"); }
        }


    }
}
