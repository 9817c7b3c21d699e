/*
 * Window size and tracking limits exchanged through WM_GETMINMAXINFO. The field order must match
 * the native struct.
 */
namespace Common.Infrastructure.Common.WindowHelpers.Types
{
    public struct MINMAXINFO
    {
        public POINT ptReserved;
        public POINT ptMaxSize;
        public POINT ptMaxPosition;
        public POINT ptMinTrackSize;
        public POINT ptMaxTrackSize;
    };
}
