namespace Common.Core.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using CyraTo;

    /// <summary>
    /// Saves and loads documents and loads layer images.
    /// </summary>
    public interface ILoadManager<T> where T : IImageDocument
    {
        #region Save

        /// <summary>
        /// Сохранение документа
        /// </summary>
        /// <param name="document">Документ</param>
        /// <param name="fileName">Имя файла</param>
        /// <returns>Результат сохранения</returns>
        bool SaveDocument(T document, string fileName);

        /// <summary>
        /// Saves the document without blocking; the result says if the save worked.
        /// </summary>
        Task<bool> SaveDocumentAsync(T document, string fileName);

        #endregion

        #region Load

        /// <summary>
        /// Загружает документ и возвращает результат
        /// </summary>
        /// <param name="document">Документ</param>
        /// <param name="fileName">Имя файла</param>
        /// <returns>Результат загрузки</returns>
        Task<T> LoadDocumentAsync(T document, string fileName);

        /// <summary>
        /// Загружает документ
        /// </summary>
        /// <param name="document">Документ</param>
        /// <param name="fileName">Имя файла</param>
        /// <returns>Документ</returns>
        Task<T> CreateImageAsync(T document, string fileName);

        /// <summary>
        /// Creates a document from one image file and blocks until done.
        /// </summary>
        T CreateImage(T document, string fileName);

        /// <summary>
        /// Creates one document from several files.
        /// </summary>
        Task<T> CreateImageAsync(T document, IEnumerable<string> fileNames);

        /// <summary>
        /// Загружает каждый слой
        /// </summary>
        /// <param name="storage">документ</param>
        /// <param name="fileName">Путь к файлу</param>
        /// <returns>Загруженное изображение</returns>
        Task<MiplImage> LoadImageAsync(IImageStorage storage, string fileName);

        /// <summary>
        /// Loads an image and blocks until done.
        /// </summary>
        MiplImage LoadImage(IImageStorage storage, string fileName);

        /// <summary>
        /// Loads one image from several files.
        /// </summary>
        Task<MiplImage> LoadImageAsync(IImageStorage storage, IEnumerable<string> fileName);

        /// <summary>
        /// Loads one image from several files and blocks until done.
        /// </summary>
        MiplImage LoadImage(IImageStorage storage, IEnumerable<string> fileName);

        /// <summary>
        /// Loads the files into the document.
        /// </summary>
        void LoadFiles(T document, IEnumerable<string> fileNames);

        /// <summary>
        /// Returns the file chosen from the list for loading as a document.
        /// </summary>
        string GetLoadingFileDocument(IEnumerable<string> fileNames);

        #endregion
    }
}
