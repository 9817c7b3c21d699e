namespace Common.Plugin.Constants {
    /// <summary>
    /// Launch arguments shared by the application and the editor plugins. The plugin side uses the
    /// same spelling, so renaming a value here breaks the exchange of preset, result path and
    /// import path between the two.
    /// </summary>
    internal static class Attributes {
        #region Константы файла plugin.ps1

        /// <summary> Аргумент запуска плагина Photoshop (файл plugin.ps1) </summary>
        internal const string PhotoshopIdArgument = "photoshop";

        #endregion

        #region Константы Lightroom

        /// <summary> Аргумент запуска плагина Lightroom </summary>
        internal const string LightroomIdArgument = "lightroom";
        /// <summary> Имя процесса Лайтрума </summary>
        internal const string LightroomProcessName = "Lightroom";

        #endregion

        #region Аргументы передаваемые плагинам

        /// <summary>
        /// Аргумент передачи UUID пресета
        /// </summary>
        internal const string Preset = "-preset";
        /// <summary>
        /// Аргумент передачи пути сохранения
        /// </summary>
        internal const string ResultPath = "-MPResPath";
        /// <summary>
        /// Аргумент передачи идентификатора пресета
        /// </summary>
        internal const string PresetId = "-MPPresetID";
        /// <summary>
        /// Аргумент передачи пути к файлу
        /// </summary>
        internal const string PathContainer = "-MPImportResPath";

        #endregion
    }
}
