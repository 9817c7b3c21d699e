// Stand-in for Prism.Logging.ILoggerFacade of the Prism library (not served by any package registry here).
namespace Prism.Logging
{
    /// <summary>
    /// A logger that writes one message of a category and priority.
    /// </summary>
    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }

    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    public enum Priority
    {
        None,
        High,
        Medium,
        Low
    }
}
