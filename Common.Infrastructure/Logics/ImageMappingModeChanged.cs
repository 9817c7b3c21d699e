using CyraTo;
using Prism.Events;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Carries the image mapping mode the current image layer has taken.
    /// </summary>
    public class ImageMappingModeChanged : PubSubEvent<ImageMappingModes> { }
}
