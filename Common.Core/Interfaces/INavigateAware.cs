namespace Common.Core.Interfaces
{
    /// <summary>
    /// Interface for validate close of document.
    /// </summary>
    public interface INavigateAware
    {
        /// <summary>
        /// Navigate to windowed document.
        /// </summary>
        void OnNavigateTo(IImageDocument document);

        /// <summary>
        /// Actions before navigating from windowed document.
        /// </summary>
        void OnNavigateFrom();
    }
}
