using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
	/// <summary>
	/// Native smart pointer to mipl::MaskImageData (mask data); its first slot holds the object pointer.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	[NativeCppClass]
	internal struct MaskDataPtr
	{
		private long data;
	}
}
