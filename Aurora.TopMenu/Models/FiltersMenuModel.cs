/*
 * Backs the filters menu. Four actions publish payload-less Prism events (CreateNewPreset,
 * CollapseAll, ResetAll, ExpandAll) for the filter panels to handle. A single flag decides whether
 * all of them are available. The flag starts false and is recomputed on each
 * NavigationToModuleEvent, becoming true only for the eleven editing modules; all four callbacks
 * are then raised so the menu re-reads the getters. Every availability getter returns that same
 * flag, and the actions publish without checking it.
 */
using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.FiltersCommandEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Aurora.TopMenu.Models
{
    public class FiltersMenuModel
    {
        #region Fields

        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// One shared gate for every filter command; false until the first navigation event
        /// arrives.
        /// </summary>
        private bool _isCanExecuteFiltersCommand;

        #endregion Fields

        #region Events

        /// <summary>
        /// Delegate fields, so = replaces a previous listener rather than adding one.
        /// </summary>
        public Action CanExecuteResetAllCommand;

        public Action CanExecuteCollapseAllCommand;

        public Action CanExecuteExpandAllCommand;

        public Action CanExecuteCreatePresetCommand;

        #endregion Events

        #region Constructors

        public FiltersMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        #endregion Constructors

        #region Init

        private void Init()
        {
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged);
        }

        #endregion Init

        #region Create preset / ResetAll / CollapseAll / ExpandAll

        public void CreatePreset()
        {
            // Payload-less publish; each subscriber to CreateNewPreset reacts to it.
            _eventAggregator.GetEvent<CreateNewPreset>().Publish();
        }

        public void CollapseAll()
        {
            _eventAggregator.GetEvent<CollapseAll>().Publish();
        }

        public void ResetAll()
        {
            _eventAggregator.GetEvent<ResetAll>().Publish();
        }

        public bool GetCanExecuteFiltersCommand()
        {
            return _isCanExecuteFiltersCommand;
        }

        public void ExpandAll()
        {
            _eventAggregator.GetEvent<ExpandAll>().Publish();
        }

        #endregion Create preset / ResetAll / CollapseAll / ExpandAll

        #region Event handlers

        private void OnNavigationToModuleChanged(NavigationToViewEnum mode)
        {
            // Cleared before the switch because there is no default branch.
            _isCanExecuteFiltersCommand = false;
            switch (mode)
            {
                case NavigationToViewEnum.Workspace:
                case NavigationToViewEnum.Edit:
                case NavigationToViewEnum.Presets:
                case NavigationToViewEnum.ColorCasttingFx:
                case NavigationToViewEnum.ToneFx:
                case NavigationToViewEnum.ColorFx:
                case NavigationToViewEnum.BlackAndWhiteFx:
                case NavigationToViewEnum.DetailsFx:
                case NavigationToViewEnum.AdvancedFx:
                case NavigationToViewEnum.OneClickActionFx:
                case NavigationToViewEnum.PortraitEffect:
                    _isCanExecuteFiltersCommand = true;
                    break;
            }
            // All four are raised on every navigation, whether or not the flag changed.
            CanExecuteCreatePresetCommand?.Invoke();
            CanExecuteCollapseAllCommand?.Invoke();
            CanExecuteResetAllCommand?.Invoke();
            CanExecuteExpandAllCommand?.Invoke();
        }

        /// <summary>
        /// Returns the same flag as the other three getters, so these four items are always enabled
        /// or disabled together.
        /// </summary>
        public bool GetCanCreatePreset()
        {
            return _isCanExecuteFiltersCommand;
        }

        public bool GetCanCollapseAll()
        {
            return _isCanExecuteFiltersCommand;
        }

        public bool GetCanExpandeAll()
        {
            return _isCanExecuteFiltersCommand;
        }

        public bool GetCanResetAll()
        {
            return _isCanExecuteFiltersCommand;
        }

        #endregion Event handlers
    }
}
