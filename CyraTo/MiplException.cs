/*
 * Managed exception holding a native exception pointer for crash dumps.
 */
using System;
using mipl;

namespace CyraTo
{
	public class MiplException : Exception
	{
		public unsafe CMiplException* NativeException;

		public unsafe MiplException(CMiplException* ex)
		{
			NativeException = ex;
		}
	}
}
