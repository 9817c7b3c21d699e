namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Each value gates one feature. Edition or trial checks decide which are allowed. Reordering
    /// changes the numbers any stored or compared value relies on.
    /// </summary>
    public enum PermissionEnum
    {
        LoadRAWImages,
        Load32bitImages,
        LoadMore3ImgesToHDR,
        LoadDocument,
        SaveDocument,
        LightroomPlugin,
        PhotoshopPlugin,
        LuminosityMask,
        LinearGradientMask,
        RadialGradientMask,
        FeatherDensity,
        DodgeBurn,
        ChromaticAbberationReduction,
        Transform,
        LensCorrection,
        History,
        Layers,
        UserPresets,
        TreyRatcliffPresets,
        CaptainKimoPresets,
        SergeRamelliPresets,
        ExportNotOnlysRGB,
        ResizeOnExport,
        SharpenOnExport,
        BatchProcessing,
        ShowRightPanel,
        HidePresetsList,
        ToolsBesidesCrop,
        LoadBracketsAsNewLayer,
        LoadHDRImageFormats
    }
}
