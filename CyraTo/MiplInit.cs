/*
 * Exposes one static call that asks native code to shut down its runtime.
 */
namespace CyraTo
{
	public class MiplInit
	{
		public static void TearDown()
		{
			MiplNative.ShutdownRuntime();
		}
	}
}
