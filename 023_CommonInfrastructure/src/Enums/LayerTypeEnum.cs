namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Image layers hold pixels; Adjustment layers apply filters.
    /// </summary>
    public enum LayerTypeEnum
    {
        Image,
        Adjustment,
        AdjustmentLayer,
        Background,
        BlendInLayerAbove,
        DefaultLayer,
        DialogLayer,
        FilterLayer,
        ImageLayer,
        Original,
        ParametricLayer,
        Raw,
        SVG,
        SingleFilterLayer,
        Vectorial,
    }
}
