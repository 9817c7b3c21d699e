using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
	/// <summary>
	/// Opaque 128-byte native object that managed code only passes by address.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 128)]
	[NativeCppClass]
	internal struct ala
	{
		private long data;
	}
}
