using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Common.Infrastructure.Common.WindowHelpers.Enums;

namespace Common.MVVM.Helper
{
    /// <summary>
    /// Finds the DPI of a screen, either the primary one or the one holding a window handle. It
    /// first asks the shell for the monitor's effective DPI and falls back to GDI device
    /// capabilities if that fails. When both attempts fail, it returns 96.
    /// </summary>
    public class DpiMonitorHelper
    {
        [DllImport("USER32.DLL")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("USER32.DLL")]
        private static extern bool ReleaseDC(IntPtr hWnd, IntPtr hdc);

        [DllImport("gdi32.DLL")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpInitData);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC([In] IntPtr hdc);

        [DllImport("User32.dll")]
        private static extern IntPtr MonitorFromPoint([In]Point pt, [In]uint dwFlags);

        [DllImport("shcore.dll")]
        private static extern IntPtr GetDpiForMonitor([In]IntPtr hmonitor, [In]DpiType dpiType, out uint dpiX, out uint dpiY);

        private const int S_OK = 0;
        private const uint MONITOR_DEFAULTTONEAREST = 2;
        #region Methods
        public static int GetPrimaryMonitorDPI()
        {
            return GetDPI(Screen.PrimaryScreen);
        }

        public static int GetDPI(IntPtr hwnd)
        {
            return GetDPI(Screen.FromHandle(hwnd));
        }

        /// <summary>
        /// Both attempts swallow every exception, so a missing shcore.dll or a failing GDI call
        /// drops to the next step instead of propagating.
        /// </summary>
        private static int GetDPI(Screen screen)
        {
            int dpiVal = 96;
            try
            {
                uint x, y;
                // Picks the monitor nearest a point one pixel inside the screen's top-left corner;
                // the result is an HRESULT compared to S_OK, and only the horizontal DPI is
                // returned.
                if (GetDpiForMonitor(MonitorFromPoint(new Point(screen.Bounds.Left + 1, screen.Bounds.Top + 1), MONITOR_DEFAULTTONEAREST), DpiType.Effective, out x, out y).ToInt32() == S_OK)
                {
                    return (int) x;
                }
            }
            catch
            {
            }
            try
            {
                // A display DC is created for this screen's device on each call and deleted once
                // the value has been read.
                var g = CreateDC("DISPLAY", screen.DeviceName, null, IntPtr.Zero);
                // Index for horizontal pixels per logical inch in GetDeviceCaps.
                int LOGPIXELSX = 88;
                int dpi = GetDeviceCaps(g, LOGPIXELSX);
                DeleteDC(g);
                dpiVal = dpi;
            }
            catch
            {
            }

            return dpiVal;
        }
        #endregion
    }
}
