using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mipl
{
	/// <summary>
	/// Opaque 720-byte native object that managed code only passes by address.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 720)]
	[NativeCppClass]
	public struct ImageProcessor
	{
		private long data;
	}
}
