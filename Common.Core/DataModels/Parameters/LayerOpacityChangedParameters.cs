/*
 * Pairs a layer with an opacity value; the double is stored unchecked, so any range is left to the
 * caller.
 */
using Common.Core.Interfaces;

namespace Common.Core.DataModels.Parameters
{
    public class LayerOpacityChangedParameters
    {
        public ILayer Layer { get; set; }
        public double Opacity { get; set; }

        public LayerOpacityChangedParameters(
            ILayer layer,
            double opacity)
        {
            Layer = layer;
            Opacity = opacity;
        }
    }
}
