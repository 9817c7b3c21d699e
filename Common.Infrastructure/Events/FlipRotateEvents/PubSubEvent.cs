using Common.Infrastructure.Models.FlipRotate;
using Prism.Events;

namespace Common.Infrastructure.Events.FlipRotateEvents
{
    /// <summary>
    /// Carries the image's flip-rotate state after each rotate or flip.
    /// </summary>
    public class FlipRotateChanged : PubSubEvent<FlipRotateInfo> { }
}
