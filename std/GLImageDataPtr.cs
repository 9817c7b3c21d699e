using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
	/// <summary>
	/// Native smart pointer to mipl::ImageData (GL image data); its first slot holds the object pointer.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	[NativeCppClass]
	internal struct GLImageDataPtr
	{
		private long data;
	}
}
