/*
 * Opaque 8-byte native C++ value whose one long field fills its declared Size.
 */
namespace std
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct _Tuple_val
    {
        private long _data;
    }
}
