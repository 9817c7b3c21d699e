/*
 * Forwards crash-handler setup and dump writing for a MiplException to native code.
 */
namespace CyraTo
{
	public class MiplCrashDumper
	{
		public static void SetupExceptionHandler()
		{
			MiplNative.InstallCrashHandler();
		}

		public unsafe static void CreateDump(MiplException ex)
		{
			MiplNative.WriteCrashDump(ex.NativeException);
		}
	}
}
