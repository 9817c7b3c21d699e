/*
 * Mirrors Win32 ICONINFO: icon-or-cursor flag, hotspot position, and mask and colour bitmap
 * handles.
 */
namespace Common.Styles.Cursor.Native.Types
{
    using System;

    public struct ICONINFO
    {
        public bool fIcon;
        public int  xHotspot;
        public int  yHotspot;
        public IntPtr hbmMask;
        public IntPtr hbmColor;
    }
}
