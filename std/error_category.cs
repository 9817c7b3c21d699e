/*
 * Opaque 24-byte native C++ object held by size; its sole long field covers eight bytes.
 */
namespace std
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
    internal struct error_category
    {
        private long _data;
    }
}
