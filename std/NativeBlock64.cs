/*
 * Opaque 64-byte native value type whose destruction is passed to native code as a
 * NativeBlockBase.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
	[StructLayout(LayoutKind.Sequential, Size = 64)]
	[NativeCppClass]
	[UnsafeValueType]
	internal struct NativeBlock64
	{
		private long data;

		[SpecialName]
		public unsafe static void Destroy(NativeBlock64* value)
		{
			MiplNative.DestroyNativeBlockBase((NativeBlockBase*)value);
		}
	}
}
