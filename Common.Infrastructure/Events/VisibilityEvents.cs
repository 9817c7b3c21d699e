using System.Windows.Media;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Payload is the new visibility; subscribers receive the value itself, not a toggle request.
    /// </summary>
    public class HistogramVisibilityChangedEvent : PubSubEvent<bool> { }
    public class ImageInfoVisibilityChangedEvent : PubSubEvent<bool> { }
    public class ImageCompareVisibilityChangedEvent : PubSubEvent<bool> { }
    public class ImageQuickCompareVisibilityChangedEvent : PubSubEvent<bool> { }
    /// <summary>
    /// Carries the newly chosen background brush of the image area.
    /// </summary>
    public class BackgroundColorChangedEvent : PubSubEvent<SolidColorBrush> { }
    /// <summary>
    /// The space key went down or up (the hand tool is held while it is down).
    /// </summary>
    public class SpaceKeyDownEvent : PubSubEvent { }
    public class SpaceKeyUpEvent : PubSubEvent { }
    /// <summary>
    /// Carries the path of an image to add to the document as a new layer.
    /// </summary>
    public class ImageAddRequestEvent : PubSubEvent<string> { }
}
