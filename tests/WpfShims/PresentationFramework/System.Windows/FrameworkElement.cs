// Test helper: stands in for WPF's FrameworkElement under Mono.
namespace System.Windows
{
    /// <summary>
    /// Only the data context, which tells the element of its change as WPF does.
    /// </summary>
    public class FrameworkElement
    {
        private object _dataContext;

        public event DependencyPropertyChangedEventHandler DataContextChanged;

        public object DataContext
        {
            get { return _dataContext; }
            set
            {
                object oldValue = _dataContext;
                _dataContext = value;
                DataContextChanged?.Invoke(this, new DependencyPropertyChangedEventArgs(null, oldValue, value));
            }
        }
    }
}
