namespace Common.Core.Interfaces
{
    using System.Threading.Tasks;

    /// <summary>
    /// Интерфейс, реализующий проверки перед закрытием документа.
    /// </summary>
    public interface INavigateAwareAsync
    {
        /// <summary>
        /// Переход к окну с документом.
        /// </summary>
        void OnNavigateTo(IImageDocument document);

        /// <summary>
        /// Действия перед закрытием вкладки с документом.
        /// </summary>
        Task OnNavigateFromAsync();
    }
}
