/*
 * Opaque 88-byte native value with buffer overrun marking; only the first eight bytes are named.
 */
namespace std
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 88), NativeCppClass, UnsafeValueType]
    internal struct __system_error
    {
        private long _data;
    }
}
