// Test helper: stands in for WPF's BitmapPalette under Mono.
namespace System.Windows.Media.Imaging
{
    public sealed class BitmapPalette
    {
    }
}
