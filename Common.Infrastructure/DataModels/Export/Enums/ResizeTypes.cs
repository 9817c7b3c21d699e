/*
 * Export resize modes. The aliases Dimensions and Original reuse 3 and 0, which makes FitInside 4.
 */
namespace Common.Infrastructure.DataModels.Export.Enums
{
    public enum ResizeTypes
    {
        ActualSize,
        LongEdge,
        ShortEdge,
        ExplicitDimensions,
        Dimensions = ExplicitDimensions,
        FitInside,
        None,
        Original = ActualSize,
    }
}
