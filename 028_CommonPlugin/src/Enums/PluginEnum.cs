namespace Common.Plugin.Enums {
    /// <summary>
    /// None is zero, the default, and has no plugin class.
    /// </summary>
    public enum PluginEnum {
        /// <summary> Заглушка (неизвестное приложение) </summary>
        None = 0,
        /// <summary> Плагин редактора Photoshop </summary>
        Photoshop = 1,
        /// <summary> Плагин для обработки фото Adobe Lightroom </summary>
        Lightroom = 2
    }
}
