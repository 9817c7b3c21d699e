using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Exiv2
{
	/// <summary>
	/// Opaque native object that managed code only passes by address.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	[NativeCppClass]
	internal struct gm
	{
		private long data;
	}
}
