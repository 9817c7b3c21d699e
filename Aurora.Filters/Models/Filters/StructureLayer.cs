/*
 * Exposes a layer that combines two structure effects. Every getter passes the effect label
 * together with a second name to GetEffect, either MIPLMicroStructureEffect or
 * MIPLStructureHDREffect.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class StructureLayer : FilterModel
    {
        public StructureLayer(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        /// <summary>
        /// MicroAmount and Amount both ask for the label Amount, so only the second argument tells
        /// them apart. Softness and MicroSoftness work the same way.
        /// </summary>
        public EffectModel MicroAmount
        {
            get { return GetEffect("Amount", "MIPLMicroStructureEffect"); }
        }
        public EffectModel MicroSoftness
        {
            get { return GetEffect("Softness", "MIPLMicroStructureEffect"); }
        }

        public EffectModel Amount
        {
            get { return GetEffect("Amount", "MIPLStructureHDREffect"); }
        }
        public EffectModel Softness
        {
            get { return GetEffect("Softness", "MIPLStructureHDREffect"); }
        }
        public EffectModel Boost
        {
            get { return GetEffect("Boost", "MIPLStructureHDREffect"); }
        }


    }
}
