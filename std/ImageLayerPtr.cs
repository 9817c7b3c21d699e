using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
	/// <summary>
	/// Native smart pointer to mipl::ImageLayer; its first slot holds the object pointer.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	[NativeCppClass]
	public struct ImageLayerPtr
	{
		private long data;
	}
}
