using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Common.Converter
{
    /// <summary>
    /// Reads and toggles a layer's or filter's enabled state. Enable counts as on; a layer the
    /// user turned off and one held off by its place in the stack (read-only) count as off.
    /// </summary>
    public static class LayerEnableEnumConverter
    {
        public static bool ConvertToBool(LayerEnabledEnum layerEnabled)
        {
            return layerEnabled == LayerEnabledEnum.Enable;
        }

        /// <summary>
        /// The state after the user toggles it: an on or read-only layer goes off; an off layer
        /// comes back read-only when it lies above the current layer, else on.
        /// </summary>
        public static LayerEnabledEnum ChangeEnabledConvert(LayerEnabledEnum layerEnabled, bool isFilterAfterCurrent)
        {
            if (layerEnabled != LayerEnabledEnum.DisableByUser)
            {
                return LayerEnabledEnum.DisableByUser;
            }

            return isFilterAfterCurrent ? LayerEnabledEnum.ReadOnly : LayerEnabledEnum.Enable;
        }
    }
}
