/*
 * Layers have only two underlying kinds, Image (0) and Adjustment (1); every other member is an
 * alias of one of them.
 */
namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Image layers hold pixels; Adjustment layers apply filters.
    /// </summary>
    public enum LayerTypeEnum
    {
        Image,
        Adjustment,
        /// <summary>
        /// Aliases share the value, so SVG cannot be told apart from Adjustment at run time.
        /// </summary>
        AdjustmentLayer = Adjustment,
        Background = Image,
        BlendInLayerAbove = Adjustment,
        DefaultLayer = Image,
        DialogLayer = Adjustment,
        FilterLayer = Adjustment,
        ImageLayer = Image,
        Original = Image,
        ParametricLayer = Image,
        Raw = Image,
        SVG = Adjustment,
        SingleFilterLayer = Adjustment,
        Vectorial = Adjustment,
    }
}
