/*
 * Product identifiers. The named aliases reuse 1 and 2, while DM and PS4 take 3 and 4.
 */
namespace Common.Infrastructure.Enums
{
    public enum ApplicationIDEnum
    {
        None,
        Aurora2018,
        Luminar2018,
        Aurora = Aurora2018,
        AuroraHDR = Aurora2018,
        DM = 3,
        Luminar = Luminar2018,
        LuminarHDR = Luminar2018,
        PS4 = 4,
    }
}
