// Test helper: stands in for WPF's FrameworkPropertyMetadata under Mono.
namespace System.Windows
{
    /// <summary>
    /// The default value of a control's property, as the tested code's controls register them.
    /// </summary>
    public class FrameworkPropertyMetadata : PropertyMetadata
    {
        public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags)
            : base(defaultValue)
        {
        }
    }

    [Flags]
    public enum FrameworkPropertyMetadataOptions
    {
        None = 0,
        AffectsRender = 16
    }
}
