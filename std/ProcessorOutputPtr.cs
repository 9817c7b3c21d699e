using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
	/// <summary>
	/// Native smart pointer to the processor output; its first slot holds the object pointer.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	[NativeCppClass]
	public struct ProcessorOutputPtr
	{
		private long data;
	}
}
