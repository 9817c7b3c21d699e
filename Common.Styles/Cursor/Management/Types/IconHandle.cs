/*
 * Owns an icon or cursor handle from CreateIconIndirect and frees it with DestroyIcon on release;
 * zero and -1 count as invalid.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

namespace Common.Styles.Cursor.Management.Types
{
    [SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode = true)]
    [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
    public class IconHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// Used by the marshaller for returned handles; true makes ReleaseHandle run.
        /// </summary>
        private IconHandle() : base(true)  // Это будет закрыто системой!
        {
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.DestroyIcon(handle);
        }

        private static class NativeMethods
        {
            [DllImport("user32.dll", SetLastError = true)]
            public static extern bool DestroyIcon(IntPtr hIcon);
        }
    }
}
