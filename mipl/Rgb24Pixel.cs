using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mipl
{
	/// <summary>
	/// Opaque 3-byte native value: one RGB pixel of 8-bit channels (the element stride is 3 bytes).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 3)]
	[NativeCppClass]
	public struct Rgb24Pixel
	{
		private byte data;
	}
}
