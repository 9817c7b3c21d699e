/*
 * Declares the gdi32 and user32 calls that CustomCursor uses and exposes them to this assembly.
 * Each native return value is marshalled straight into BitmapHandle or IconHandle, so the handle
 * is released by its safe handle rather than by hand.
 */
using System.Runtime.InteropServices;
using Common.Styles.Cursor.Management.Types;
using Common.Styles.Cursor.Native.Types;

namespace Common.Styles.Cursor.Native
{
    public static class NativeFunction
    {
        /// <summary>
        /// lpvBits holds the mask rows, each padded to a whole 16-bit word as CreateBitmap
        /// requires.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateBitmap")]
        private static extern BitmapHandle PrivateCreateBitmap(int nWidth, int nHeight, uint cPlanes, uint cBitsPerPel, byte[] lpvBits);

        /// <summary>
        /// ppvBits receives the address of the bitmap's pixel memory; SetLastError lets
        /// GetLastWin32Error read this call's error right after it.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateDIBSection", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Auto)]
        private static extern BitmapHandle PrivateCreateDIBSection(
            nint hdc,
            [In] ref BITMAPINFO pbmi,
            uint iUsage,
            out nint ppvBits,
            nint hSection,
            uint dwOffset);

        /// <summary>
        /// The returned IconHandle owns the new cursor.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "CreateIconIndirect")]
        private static extern IconHandle PrivateCreateIconIndirect([In] ref ICONINFO piconinfo);

        internal static BitmapHandle CreateDIBSection(
            nint hdc,
            ref BITMAPINFO bitmapInfo,
            uint iUsage,
            out nint ppvBits,
            nint hSection,
            uint dwOffset)
        {
            var handle = PrivateCreateDIBSection(hdc, ref bitmapInfo, iUsage, out ppvBits, hSection, dwOffset);
            var lastError = Marshal.GetLastWin32Error();
            
            var isInvalid = handle.IsInvalid;

            return handle;
        }

        internal static BitmapHandle CreateBitmap(int nWidth, int nHeight, uint cPlanes, uint cBitsPerPel, byte[] lpvBits)
        {
            return PrivateCreateBitmap(nWidth, nHeight, cPlanes, cBitsPerPel, lpvBits);
        }

        internal static IconHandle CreateIconIndirect(ref ICONINFO pIconInfo)
        {
            return PrivateCreateIconIndirect(ref pIconInfo);
        }
    }
}
