using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mipl
{
	/// <summary>
	/// Opaque native object that managed code only passes by address.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	[NativeCppClass]
	public struct MaskImageData
	{
		private long data;
	}
}
