/*
 * Pairs a layer with a blend mode from the native enum; both are stored as passed, without
 * validation.
 */
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.DataModels.Parameters
{
    public class LayerBlendModeChangedParameters
    {
        public ILayer Layer { get; set; }
        public BlendModeEnum BlendMode { get; set; }

        public LayerBlendModeChangedParameters(
            ILayer layer,
            BlendModeEnum blendMode)
        {
            Layer = layer;
            BlendMode = blendMode;
        }
    }
}
