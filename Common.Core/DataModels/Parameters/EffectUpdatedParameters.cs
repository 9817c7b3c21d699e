/*
 * Identifies an effect update by layer ID and filter ID and carries the effect DTO itself; all
 * three values are stored as passed.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Parameters
{
    public class EffectUpdatedParameters
    {
        public uint LayerID { get; set; }
        public uint FilterID { get; set; }
        public IEffectDTO Effect { get; set; }

        public EffectUpdatedParameters(
            uint layerID,
            uint filterID,
            IEffectDTO effect)
        {
            LayerID = layerID;
            FilterID = filterID;
            Effect = effect;
        }
    }
}
