// Test helper: stands in for WPF's imaging types under Mono (see PresentationCore.csproj).
namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
    }
}
