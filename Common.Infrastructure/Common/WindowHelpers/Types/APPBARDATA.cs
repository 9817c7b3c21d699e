/*
 * Managed layout of the shell appbar data block. cbSize must hold its marshaled size before each
 * call.
 */
namespace Common.Infrastructure.Common.WindowHelpers.Types
{
    public struct APPBARDATA
    {
        public int cbSize;
        public System.IntPtr hWnd;
        public int uCallbackMessage;
        public int uEdge;
        public RECT rc;
        public bool lParam;
    }
}
