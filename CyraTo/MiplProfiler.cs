using System.Collections.Generic;

namespace CyraTo
{
	/// <summary>
	/// Nested named timings: each ProfileEnd closes the latest open ProfileBegin of the thread.
	/// </summary>
	public static class MiplProfiler
	{
		[System.ThreadStatic]
		private static Stack<MiplScopeProfiler> _scopes;

		public static void ProfileBegin(string name)
		{
			if (_scopes == null)
			{
				_scopes = new Stack<MiplScopeProfiler>();
			}
			_scopes.Push(new MiplScopeProfiler(name));
		}

		public static void ProfileEnd()
		{
			if (_scopes != null && _scopes.Count > 0)
			{
				_scopes.Pop().Dispose();
			}
		}
	}
}
