/*
 * Preset group ids start at 5, above GroupPresets' 1 to 4, so the two ranges never overlap. The
 * underscored names are aliases.
 */
namespace Common.Infrastructure.Enums
{
    public enum AuroraGroupPresets
    {
        Architecture = 5,
        Basic = 6,
        CaptainKimo = 7,
        Dramatic = 8,
        Indoor = 9,
        Landscape = 10,
        RealisticHDR = 11,
        SergeRamelli = 12,
        TreyRatcliffsVol1 = 13,
        Captain_Kimo = CaptainKimo,
        Realistic_HDR = RealisticHDR,
        Serge_Ramelli = SergeRamelli,
        Trey_Ratcliffs_Volume_1 = TreyRatcliffsVol1,
    }
}
