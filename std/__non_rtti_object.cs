/*
 * Opaque 24-byte native C++ object; Size reserves the bytes past its single long field.
 */
namespace std
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
    internal struct __non_rtti_object
    {
        private long _data;
    }
}
