using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.Infrastructure.Events.CropEvents
{
    /// <summary>
    /// The ...Changing events carry a value the crop toolbar asks for; the ...Changed events carry
    /// the value the crop area has taken, back to the toolbar.
    /// </summary>
    public class CropModeChangingEvent : PubSubEvent<CropMode> { }
    public class CropModeChangedEvent : PubSubEvent<CropMode> { }
    public class CropAngleChangingEvent : PubSubEvent<double> { }
    public class CropAngleChangedEvent : PubSubEvent<double> { }
    /// <summary>
    /// True while the user drags the angle, false when the drag ends.
    /// </summary>
    public class CropAngleIsChangingEvent : PubSubEvent<bool> { }
    public class CropWidthChangingEvent : PubSubEvent<int> { }
    public class CropWidthChangedEvent : PubSubEvent<int> { }
    public class CropHeightChangingEvent : PubSubEvent<int> { }
    public class CropHeightChangedEvent : PubSubEvent<int> { }
    public class CropIsGoldenRatioChangingEvent : PubSubEvent<bool> { }
    public class CropIsGoldenRatioChangedEvent : PubSubEvent<bool> { }
    /// <summary>
    /// True applies the crop, false cancels it.
    /// </summary>
    public class CropExecuteEvent : PubSubEvent<bool> { }
    public class CropResetEvent : PubSubEvent<bool> { }
    /// <summary>
    /// Published when the crop's processing has finished.
    /// </summary>
    public class CropProcessingEvent : PubSubEvent<bool> { }
}
