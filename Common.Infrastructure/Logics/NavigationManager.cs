using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Keeps the module (view or tool) the main area shows and the one before it. Every
    /// navigation publishes NavigationToModuleEvent with the new module, which the models
    /// subscribe to.
    /// </summary>
    public class NavigationManager
    {
        private static readonly Lazy<NavigationManager> _instance = new Lazy<NavigationManager>(() => new NavigationManager());

        private readonly object _sync = new object();
        private NavigationToViewEnum _currentModule = NavigationToViewEnum.None;
        private NavigationToViewEnum _previousModule = NavigationToViewEnum.None;
        private bool _isFullscreenModeAurora;

        public static NavigationManager Instance => _instance.Value;

        private NavigationManager()
        {
        }

        public NavigationToViewEnum GetCurrentModule()
        {
            lock (_sync)
            {
                return _currentModule;
            }
        }

        /// <summary>
        /// Makes module the current one and publishes it. Navigating to the module already
        /// shown publishes it again but keeps the remembered previous module.
        /// </summary>
        public void NavigateToModule(NavigationToViewEnum module)
        {
            lock (_sync)
            {
                if (_currentModule != module)
                {
                    _previousModule = _currentModule;
                    _currentModule = module;
                }
            }

            EventContainer.EventInstance.EventAggregator.GetEvent<NavigationToModuleEvent>().Publish(module);
        }

        /// <summary>
        /// Goes back to the module shown before the current one.
        /// </summary>
        public void NavigateToPreviousModule()
        {
            NavigationToViewEnum previous;
            lock (_sync)
            {
                previous = _previousModule;
            }

            NavigateToModule(previous);
        }

        public bool IsFullscreenModeAurora()
        {
            return _isFullscreenModeAurora;
        }

        public void SetFullscreenModeAurora(bool isFullscreen)
        {
            _isFullscreenModeAurora = isFullscreen;
        }
    }
}
