namespace CyraTo
{
	public class MiplInit
	{
		public static void TearDown()
		{
			Module1.ShutdownRuntime();
		}
	}
}
