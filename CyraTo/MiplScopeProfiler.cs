using System;
using System.Diagnostics;

namespace CyraTo
{
	/// <summary>
	/// Times the scope of a using block and writes the time to the debug output when disposed.
	/// </summary>
	public class MiplScopeProfiler : IDisposable
	{
		private readonly string _name;

		private readonly Stopwatch _stopwatch;

		public MiplScopeProfiler(string name)
		{
			_name = name;
			_stopwatch = Stopwatch.StartNew();
		}

		public void Dispose()
		{
			_stopwatch.Stop();
			Debug.WriteLine(string.Format("{0}: {1} ms", _name, _stopwatch.ElapsedMilliseconds));
		}
	}
}
