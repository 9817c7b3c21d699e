namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Numbering starts at 5, after the shared GroupPresets values 1 to 4, so the two id sets do
    /// not overlap. These values are distinct from AuroraGroupPresets, which reuses the same range
    /// for the other edition.
    /// </summary>
    public enum LuminarGroupPresets
    {
        Basic = 5, //  Basic Luminar presets
        Dramatic = 6, //  Dramatic Luminar presets
        Outdoor = 7, //  Outdoor Luminar presets
        Portrait = 8, //  Portrait Luminar presets
        Street = 9, //  Street Luminar presets
        Travel = 10, //  Travel Luminar presets
        AerialInspiredbyDJI = 11, //  Aerial Luminar presets
        AccentAI = 12, //  Accent AI Luminar presets
        Corporate = 13, //  Corporate Luminar presets
        AnalogStyle = 14, //  AnalogStyle Luminar presets
        Lifestyle = 15, //  Lifestyle Luminar presets
        BWBasic = 16, //  BW_Basic Luminar presets
        aerial = AerialInspiredbyDJI,
        aiaccent = AccentAI,
        analog = AnalogStyle,
        basic = Basic,
        bwbasic = BWBasic,
        corporate = Corporate,
        dramatic = Dramatic,
        lifestyle = Lifestyle,
        outdoor = Outdoor,
        portrait = Portrait,
        street = Street,
        travel = Travel,
    }
}
