using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mipl
{
	/// <summary>
	/// Opaque 200-byte native object that managed code only passes by address.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 200)]
	[NativeCppClass]
	public struct Parameter
	{
		private long data;
	}
}
