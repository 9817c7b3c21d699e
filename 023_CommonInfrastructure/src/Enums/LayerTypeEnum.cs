namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Image layers hold pixels; Adjustment layers apply filters.
    /// </summary>
    public enum LayerTypeEnum
    {
        Image,
        Adjustment
    }
}
