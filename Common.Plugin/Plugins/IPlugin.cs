using System.Collections.Generic;
using Common.Plugin.Enums;

namespace Common.Plugin.Plugins {
    /// <summary>
    /// Contract for one external editor integration. PluginFactory creates one for each enabled
    /// PluginEnum value. Initialize takes the command-line arguments and returns a bool, and
    /// GetResultPath reads a file path from the argument list. DisplayName and IsCanCrop have
    /// setters, so callers can change them after construction.
    /// </summary>
    public interface IPlugin {
        /// <summary> Получить идентификатор плагина </summary>
        PluginEnum Id { get; }
        /// <summary> Признак возможности выставить кроп фотографии после возвращения из фоторедактора </summary>
        bool IsCanCrop { get; set; }
        /// <summary> Получить имя приложения, поддерживающего плагин </summary>
        string DisplayName { get; set; }
        /// <summary> Признак возможности установки плагина </summary>
        /// <returns>Значение признака</returns>
        bool CanInstall();
        /// <summary>
        /// Признак возможности обновления плагина
        /// </summary>
        /// <returns>Значение признака</returns>
        bool CanUpdate();
        /// <summary>
        /// Инициализация плагина
        /// </summary>
        /// <param name="arguments">Аргументы командной строки</param>
        bool Initialize(IEnumerable<string> arguments);
        /// <summary>Признак установки адона</summary>
        /// <returns>Значение состояния</returns>
        bool IsInstalled();
        /// <summary> Установка плагина </summary>
        void Install();
        /// <summary> Удаление файлов плагина </summary>
        void Uninstall();
        /// <summary>Отправить картинку </summary>
        /// <param name="fullFilePath">Полный путь файла</param>
        void ImportImage(string fullFilePath);
        /// <summary>
        /// Получить путь к файлу
        /// </summary>
        /// <param name="args">Аргументы командной строки</param>
        /// <returns>Путь к файлу</returns>
        string GetResultPath(List<string> args);
        /// <summary> Установить путь к приложению </summary>
        /// <param name="fileName">Полный путь до исполняемого файла</param>
        void SetApplicationPath(string fileName);
    }
}
