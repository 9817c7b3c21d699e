/*
 * Opaque 88-byte native object; UnsafeValueType marks it as holding a buffer that may be overrun.
 */
namespace std
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 88), NativeCppClass, UnsafeValueType]
    internal struct __system_category
    {
        private long _data;
    }
}
