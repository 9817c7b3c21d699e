/*
 * Monitor DPI kinds, numbered to match the Windows MONITOR_DPI_TYPE values.
 */
namespace Common.Infrastructure.Common.WindowHelpers.Enums
{
    public enum DpiType
    {
        Effective = 0,
        Angular = 1,
        Raw = 2,
    }
}
