/*
 * Bit flags for processing kinds, one power of two each. The value 512 is skipped, and
 * LowProcessing and ZoomProcessing are aliases of Low and Zoom.
 */
namespace Common.Infrastructure.Enums
{
    public enum ProcessingTypeEnum
    {
        FitToScreen = 1,
        Low = 2,
        Zoom = 4,
        Preset = 8,
        CopyMain = 16,
        Main = 32,
        CloneAndStamp = 64,
        Batch = 128,
        DoPLA = 256,
        LowProcessing = Low,
        LowRes = 1024,
        Picker = 2048,
        Preview = 4096,
        ProcessingStackApplyLow = 8192,
        ZoomProcessing = Zoom,
    }
}
