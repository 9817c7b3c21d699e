// Test helper: stands in for WPF's Application under Mono (see PresentationFramework.csproj).
using System.Reflection;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }

        /// <summary>
        /// Set by the tests to the program's assembly, as WPF sets it to the entry assembly.
        /// </summary>
        public static Assembly ResourceAssembly { get; set; }
    }
}
