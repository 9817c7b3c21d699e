/*
 * Application-wide Prism events: bool payloads for clipping and layer visibility, a payload-free
 * application close, and a uint payload for creating a luminosity mask.
 */
using Common.Infrastructure.Enums;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class ClippingVisibilityChangedEvent : PubSubEvent<bool> { }
    public class CloseAppEvent : PubSubEvent { }
    public class LayersVisibilityChangedEvent : PubSubEvent<bool> { }
    public class CreateLuminosityMaskEvent : PubSubEvent<uint> { }
}
