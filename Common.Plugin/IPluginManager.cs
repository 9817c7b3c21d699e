using System;
using System.Collections.Generic;
using Common.Plugin.Plugins;

namespace Common.Plugin {
    /// <summary>
    /// Application-wide entry point to the editor plugins; ImportImage goes to whichever plugin is
    /// active, and IsCanCrop reports whether the returned photo may be cropped.
    /// </summary>
    public interface IPluginManager {
        /// <summary> Можно ли показывать установщик плагинов </summary>
        bool IsPluginMode { get; }
        /// <summary> Путь для сохранения обработанного результата </summary>
        string ResultPath { get; }
        /// <summary> Последний применённый пресет </summary>
        string PresetUuid { get; }

        /// <summary>
        /// The bool argument carries the new plugin state to subscribers.
        /// </summary>
        event EventHandler<bool> PluginStateChanged;

        /// <summary> Показать окно установки плагинов </summary>
        void ShowInstallWindow();
        /// <summary> Инициализация с проверкой всех аргументов </summary>
        /// <param name="arguments">Аргументы командной строки</param>
        void Initialize(string[] arguments);
        /// <summary> Запуск импорта фотографии, в зависимости от активного плагина </summary>
        /// <param name="fullFilePath">Путь к файлу</param>
        void ImportImage(string fullFilePath);
        /// <summary>Вернуть список всех распознанных плагинов</summary>
        /// <returns>Enumeration of plugins</returns>
        IEnumerable<IPlugin> GetPluginCollection();
        /// <summary>Вернуть признак, можно ли обрезать файл после обработки</summary>
        /// <returns>Значение признака</returns>
        bool IsCanCrop();
        /// <summary> Проверить на наличие обновлений плагинов </summary>
        void CheckPluginsUpdate();
    }
}
