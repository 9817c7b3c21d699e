using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mipl
{
	/// <summary>
	/// Opaque 32-byte native object that managed code only passes by address.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 32)]
	[NativeCppClass]
	public struct ImageHistogram
	{
		private long data;
	}
}
