/*
 * Screen edges used in appbar calls, numbered as the shell constants are.
 */
namespace Common.Infrastructure.Common.WindowHelpers.Enums
{
    public enum ABEdge
    {
        ABE_LEFT = 0,
        ABE_TOP = 1,
        ABE_RIGHT = 2,
        ABE_BOTTOM = 3
    }
}
