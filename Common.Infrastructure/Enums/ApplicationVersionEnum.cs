/*
 * Product edition, either full or express. Every other name is an alias of one of these two
 * values.
 */
namespace Common.Infrastructure.Enums
{
    public enum ApplicationVersionEnum
    {
        Normal,
        Express,
        AuroraHDRExpress = Express,
        Standard = Normal,
    }
}
