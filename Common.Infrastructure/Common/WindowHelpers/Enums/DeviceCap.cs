namespace Common.Infrastructure.Common.WindowHelpers.Enums
{
    /// <summary>
    /// GetDeviceCaps indices for logical DPI; the numbers are the native constants.
    /// </summary>
    public enum DeviceCap
    {
        /// <summary>
        /// Logical pixels inch in X
        /// </summary>
        LOGPIXELSX = 88,
        /// <summary>
        /// Logical pixels inch in Y
        /// </summary>
        LOGPIXELSY = 90,
    }
}
