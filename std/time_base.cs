/*
 * Opaque 16-byte native C++ value; Size doubles the space its single long field occupies.
 */
namespace std
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
    internal struct time_base
    {
        private long _data;
    }
}
