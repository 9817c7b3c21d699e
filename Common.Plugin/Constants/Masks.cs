namespace Common.Plugin.Constants {
    /// <summary>
    /// Placeholder tokens, angle brackets included, that plugin templates carry for the application
    /// name and install path.
    /// </summary>
    internal static class Masks {
        #region Маски

        /// <summary> Маска имени приложения </summary>
        internal const string AppName = "<appName>";
        /// <summary> Маска пути установки </summary>
        internal const string PluginPath = "<pluginPath>";
        /// <summary> Маска имени без пробелов </summary>
        internal const string SpacelessAppName = "<spacelessAppName>";

        #endregion
    }
}
