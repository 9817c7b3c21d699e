using System;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;

namespace Common.Loupedeck.Managers
{
    /// <summary>
    /// Runs the application commands the console asks for.
    /// </summary>
    internal class CommandsHandler
    {
        private static readonly Object syncRoot = new Object();
        private static CommandsHandler _instance;
        private PanelsVisibiltyCommandManager _panelsVisibilityCommands;

        public static CommandsHandler Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new CommandsHandler();
                        }
                    }
                }

                return _instance;
            }
        }

        private CommandsHandler()
        {
            var commandMediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _panelsVisibilityCommands = commandMediatorContainer.PanelsVisibilityCommands;
        }

        /// <summary>
        /// Shows the hue channel of the HSL panel.
        /// </summary>
        public void HSLSetHueVisible()
        {
            if (_panelsVisibilityCommands.HSLSetHueVisible.CanExecute())
                _panelsVisibilityCommands.HSLSetHueVisible.Execute();
        }

        /// <summary>
        /// Shows the saturation channel of the HSL panel.
        /// </summary>
        public void HSLSetSaturationVisible()
        {
            if (_panelsVisibilityCommands.HSLSetSaturationVisible.CanExecute())
                _panelsVisibilityCommands.HSLSetSaturationVisible.Execute();
        }

        /// <summary>
        /// Shows the luminance channel of the HSL panel.
        /// </summary>
        public void HSLSetLuminanceVisible()
        {
            if (_panelsVisibilityCommands.HSLSetLuminanceVisible.CanExecute())
                _panelsVisibilityCommands.HSLSetLuminanceVisible.Execute();
        }
    }
}
