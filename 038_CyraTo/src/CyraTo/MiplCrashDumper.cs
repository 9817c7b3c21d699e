namespace CyraTo
{
	public class MiplCrashDumper
	{
		public static void SetupExceptionHandler()
		{
			Module1.InstallCrashHandler();
		}

		/// <summary>
		/// Hands the wrapped native pointer back to native code.
		/// </summary>
		public unsafe static void CreateDump(MiplException ex)
		{
			Module1.WriteCrashDump(ex.NativeException);
		}
	}
}
