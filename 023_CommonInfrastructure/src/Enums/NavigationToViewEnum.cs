namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Views and tools the main area can switch to; None means no navigation.
    /// </summary>
    public enum NavigationToViewEnum
    {
        None,
        Tutorial,
        Login,
        LoadImage,
        Move,
        Brush,
        GradientMask,
        RadialMask,
        Transform,
        Clone,
        Erase,
        Denoise,
        Crop,
        LuminosityMask,
        HDRSelectDialog,
        DodgeBurn,
        SunRays,
        Gallery,
        Picker,
        Preview
    }

    /// <summary>
    /// Tabs of the right panel.
    /// </summary>
    public enum NavigationToViewRightPanelEnum
    {
        Library,
        Develop,
        Info,
    }
}
