/*
 * Opaque 120-byte native object marked UnsafeValueType; only its first eight bytes have a named
 * field.
 */
namespace std
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 120), NativeCppClass, UnsafeValueType]
    internal struct tuple
    {
        private long _data;
    }
}
