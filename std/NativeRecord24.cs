/*
 * Opaque 24-byte native value whose copy and destruction are forwarded to native routines. Only
 * the size is fixed here, and the data field covers just its first eight bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	[NativeCppClass]
	internal struct NativeRecord24
	{
		private long data;

		[SpecialName]
		public unsafe static void Assign(NativeRecord24* destination, NativeRecord24* source)
		{
			MiplNative.AssignNativeRecord24(destination, source);
		}

		[SpecialName]
		public unsafe static void Destroy(NativeRecord24* value)
		{
			MiplNative.DestroyNativeRecord24(value);
		}
	}
}
