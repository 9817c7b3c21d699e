using System.Collections.Generic;
using CyraTo;
using Prism.Events;

namespace Common.Infrastructure.Events.PickerEvents
{
    /// <summary>
    /// Carries the colours of the pixels around the picker, read from the preview.
    /// </summary>
    public class PreviewMatrixDataChanged : PubSubEvent<List<ColorData>> { }
}
