/*
 * Opaque 40-byte native C++ object; the explicit Size pads past its one long field.
 */
namespace std
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 40), NativeCppClass]
    internal struct system_error
    {
        private long _data;
    }
}
