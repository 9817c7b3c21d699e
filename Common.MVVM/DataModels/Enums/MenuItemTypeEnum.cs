namespace Common.MVVM.DataModels.Enums
{
    /// <summary>
    /// How a popup menu entry shows and behaves: a plain or command entry, a checkable one, a
    /// separator line, or an entry shown enabled or disabled.
    /// </summary>
    public enum MenuItemTypeEnum
    {
        Normal,
        Simple,
        Lite,
        Command,
        CheckBox,
        Separator,
        EnableValue,
        DisableValue
    }
}
