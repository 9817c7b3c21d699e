/*
 * Mirrors a Win32 RGBQUAD colour entry. Sequential layout keeps the byte order as blue, green,
 * red, reserved.
 */
namespace Common.Styles.Cursor.Native.Types
{
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential)]
    public struct RGBQUAD
    {
        public byte rgbBlue;
        public byte rgbGreen;
        public byte rgbRed;
        public byte rgbReserved;
    }
}
