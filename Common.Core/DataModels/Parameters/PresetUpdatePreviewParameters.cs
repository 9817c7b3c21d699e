/*
 * Pairs a preset Uuid with a preview bitmap; both are set once by the constructor and read-only
 * afterwards.
 */
using System.Windows.Media.Imaging;

namespace Common.Core.DataModels.Parameters
{
    public class PresetUpdatePreviewParameters
    {
        public string Uuid { get; private set; }
        public BitmapSource Preview { get; private set; }

        public PresetUpdatePreviewParameters(string presetUuid, BitmapSource preivew)
        {
            Uuid = presetUuid;
            Preview = preivew;
        }
    }
}
