/*
 * Resize kinds carried in the WM_SIZE wParam, with the same values as the Windows constants.
 */
namespace Common.Infrastructure.Common.WindowHelpers.Enums
{
    public enum WmSizeType
    {
        SIZE_RESTORED = 0,
        SIZE_MINIMIZED = 1,
        SIZE_MAXIMIZED = 2,
        SIZE_MAXSHOW = 3,
        SIZE_MAXHIDE = 4,
    }
}
