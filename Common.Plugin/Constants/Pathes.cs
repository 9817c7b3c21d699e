namespace Common.Plugin.Constants {
    /// <summary>
    /// Format strings: ResultFileTemplate with "IMG" and "1" gives "IMG_1-edit", and PluginTarget
    /// with "App" gives "AppExport.lrplugin".
    /// </summary>
    internal static class Pathes {
        internal const string PresetXml = "presets.xml";
        /// <summary>Путь установки плагинов</summary>
        internal const string PluginTarget = "{0}Export.lrplugin";
        /// <summary>Путь к плагинам в программе</summary>
        internal const string PluginSource = @"PluginData/PluginScripts";
        /// <summary>Модули Lightroom</summary>
        internal const string Modules = @"/Adobe/Lightroom/Modules/";
        /// <summary>Шаблон сохранения результата</summary>
        internal const string ResultFileTemplate = "{0}_{1}-edit";
    }
}
