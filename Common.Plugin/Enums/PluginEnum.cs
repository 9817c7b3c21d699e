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
        Lightroom = 2,
        /// <summary> Rotation is not offered in this mode (BaseRotateModel); no start argument selects it </summary>
        PlistIdentify = 3
    }
}
