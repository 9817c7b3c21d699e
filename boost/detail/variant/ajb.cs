using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace boost.detail.variant
{
	/// <summary>
	/// Opaque native object that managed code only passes by address.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	[NativeCppClass]
	internal struct ajb
	{
		private long data;
	}
}
