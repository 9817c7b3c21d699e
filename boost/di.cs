using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace boost
{
	/// <summary>
	/// Opaque native object that managed code only passes by address.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	[NativeCppClass]
	internal struct di
	{
		private long data;

		/// <summary>
		/// Opaque native object that managed code only passes by address.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		[NativeCppClass]
		internal struct has_fallback_type_
		{
			private long data;
		}

		/// <summary>
		/// Opaque native object that managed code only passes by address.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		[NativeCppClass]
		internal struct convert_copy_into
		{
			private long data;
		}

		/// <summary>
		/// Opaque native object that managed code only passes by address.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		[NativeCppClass]
		internal struct move_assigner
		{
			private long data;
		}
	}
}
