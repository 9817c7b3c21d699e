/*
 * Owns a GDI bitmap handle returned from the native calls and frees it with DeleteObject when
 * disposed or finalized; zero and -1 count as invalid.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

namespace Common.Styles.Cursor.Management.Types
{
    [SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode = true)]
    [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
    public class BitmapHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// The marshaller uses this constructor to build returned handles; true means the handle is
        /// owned and released.
        /// </summary>
        private BitmapHandle() : base(true) // Это будет закрыто системой!
        {
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.DeleteObject(handle);
        }

        private static class NativeMethods
        {
            [DllImport("gdi32.dll")]
            [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
            public static extern bool DeleteObject(IntPtr hObject);
        }
    }
}
