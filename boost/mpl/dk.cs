using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace boost.mpl
{
	/// <summary>
	/// Opaque native object that managed code only passes by address.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	[NativeCppClass]
	internal struct dk
	{
		private long data;
	}
}
