/*
 * Opaque 24-byte native C++ object whose layout beyond its leading long stays unnamed padding.
 */
namespace std
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
    internal struct underflow_error
    {
        private long _data;
    }
}
