namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Kinds of parameter control an effect can expose; OptionalData goes with OptionalDataTypes.
    /// </summary>
    public enum Effects
    {
        Slider,
        Combobox,
        Checkbox,
        ToggleButton,
        OptionalData,
        ComboBox,
        // Texture and curve parameters carry their data as optional data.
        Texture = OptionalData,
    }
}
