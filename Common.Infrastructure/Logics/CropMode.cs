using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// A crop aspect choice: the preset, and for the custom preset its width and height ratio.
    /// </summary>
    public class CropMode
    {
        public CropMode(CropModeEnum mode, double customModeWidth, double customModeHeight)
        {
            Mode = mode;
            CustomModeWidth = customModeWidth;
            CustomModeHeight = customModeHeight;
        }

        public CropModeEnum Mode { get; private set; }

        public double CustomModeWidth { get; private set; }

        public double CustomModeHeight { get; private set; }
    }
}
