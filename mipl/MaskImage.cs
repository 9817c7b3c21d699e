using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mipl
{
	/// <summary>
	/// Opaque 24-byte native object that managed code only passes by address.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	[NativeCppClass]
	public struct MaskImage
	{
		private long data;
	}
}
