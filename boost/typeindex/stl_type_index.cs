using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace boost.typeindex
{
	/// <summary>
	/// Opaque native object that managed code only passes by address.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	[NativeCppClass]
	internal struct stl_type_index
	{
		private long data;
	}
}
