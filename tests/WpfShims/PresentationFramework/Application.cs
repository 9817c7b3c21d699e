// Test helper: stands in for WPF's Application under Mono (see PresentationFramework.csproj).
using System.Reflection;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application : DispatcherObject
    {
        // Runs before the base constructor: Mono's DispatcherObject only finds a dispatcher that
        // already exists on the thread, while WPF's makes one.
        private readonly Dispatcher _threadDispatcher = Dispatcher.CurrentDispatcher;

        /// <summary>
        /// As in WPF, using the application registers the pack scheme of resource addresses.
        /// </summary>
        static Application()
        {
            string scheme = System.IO.Packaging.PackUriHelper.UriSchemePack;
        }

        /// <summary>
        /// As in WPF, the application made on a thread becomes the current one and runs on that
        /// thread's dispatcher.
        /// </summary>
        public Application()
        {
            Current = this;
        }

        public Window MainWindow { get; set; }

        /// <summary>
        /// The program's start and end, which its App overrides; no application runs under Mono.
        /// </summary>
        protected virtual void OnStartup(StartupEventArgs e)
        {
        }

        protected virtual void OnExit(ExitEventArgs e)
        {
        }

        /// <summary>
        /// A view's markup is not loaded under Mono.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
        }

        public static Application Current { get; private set; }

        /// <summary>
        /// Set by the tests to the program's assembly, as WPF sets it to the entry assembly.
        /// </summary>
        public static Assembly ResourceAssembly { get; set; }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ExitEventArgs : EventArgs
    {
    }
}
