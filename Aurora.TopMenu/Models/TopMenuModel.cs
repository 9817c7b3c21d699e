/*
 * Reports whether the application runs in plugin mode, read from the plugin manager singleton
 * captured at construction.
 */
using Common.Plugin;

namespace Aurora.TopMenu.Models
{
    public class TopMenuModel
    {
        #region Fields

        private readonly IPluginManager _pluginManager;

        #endregion Fields

        #region Constructors

        public TopMenuModel()
        {
            _pluginManager = PluginManager.Instance;
        }

        #endregion Constructors

        #region Public methods

        public bool IsPluginMode()
        {
            // Read on every call, so the answer follows the manager's current flag.
            return _pluginManager.IsPluginMode;
        }
        #endregion Public methods
    }
}
