namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Values 1 to 4 are reserved for these shared groups; edition groups start at 5.
    /// </summary>
    public enum GroupPresets
    {
        All  =  1,
        User = 2,
        Favorite = 3,
        More = 4    //  Get more presets online
    }
}
