/*
 * Opaque 48-byte native exception record. The struct exposes no readable fields, only assignment
 * and destruction, and both are forwarded to native routines.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace tbb
{
	[StructLayout(LayoutKind.Sequential, Size = 48)]
	[NativeCppClass]
	internal struct captured_exception
	{
		private long data;

		[SpecialName]
		public unsafe static void Assign(captured_exception* destination, captured_exception* source)
		{
			MiplNative.AssignCapturedException(destination, source);
		}

		[SpecialName]
		public unsafe static void Destroy(captured_exception* value)
		{
			MiplNative.DisposeCapturedException(value);
		}
	}
}
