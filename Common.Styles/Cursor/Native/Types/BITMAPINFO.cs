/*
 * Sequential mirror of Win32 BITMAPINFO: a header followed by a one-entry colour table marshalled
 * inline.
 */
namespace Common.Styles.Cursor.Native.Types
{
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential)]
    internal struct BITMAPINFO
    {
        public BITMAPINFOHEADER bmiHeader;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.Struct)]
        public RGBQUAD[] bmiColors;
    }
}
