/*
 * Backs the tools menu by forwarding move, brush, gradient, radial and crop selections to the
 * shared mediator's tool commands. Each availability getter asks the matching command's CanExecute
 * at call time. A separate _isEnabledTools flag is recomputed on each NavigationToModuleEvent and
 * is true only for the eleven editing modules. EnabledToolsdChanged is raised after every
 * recompute so the menu can query again; the getters read the commands, not that flag.
 */
using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Prism.Events;

namespace Aurora.TopMenu.Models
{
    public class ToolsMenuModel
    {
        #region Fields

        protected readonly IEventAggregator _eventAggregator;

        private bool _isEnabledTools;

        /// <summary>
        /// Resolved in Init after the subscription; every action and getter dereferences it.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;

        #endregion Fields

        #region Events

        /// <summary>
        /// Delegate field; assigning with = replaces any earlier listener.
        /// </summary>
        public Action EnabledToolsdChanged;

        #endregion Events

        #region Constructors

        public ToolsMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        #endregion Constructors

        #region Command Navigation

        /// <summary>
        /// Only executes the tool command; the switch of tool or mode is carried out by that
        /// command.
        /// </summary>
        public void NavigateOnMoveMode()
        {
            _mediatorContainer.ToolsCommands.Move.Execute();
        }

        public void NavigateOnBrushMode()
        {
            _mediatorContainer.ToolsCommands.Brush.Execute();
        }

        public void NavigateOnGradientMode()
        {
            _mediatorContainer.ToolsCommands.Gradient.Execute();
        }

        public void NavigateOnRadialMode()
        {
            _mediatorContainer.ToolsCommands.Radial.Execute();
        }

        public void NavigateOnCropMode()
        {
            _mediatorContainer.ToolsCommands.Crop.Execute();
        }

        public bool GetCanNavigateOnMoveMode()
        {
            return _mediatorContainer.ToolsCommands.Move.CanExecute();
        }

        public bool GetCanNavigateOnBrushMode()
        {
            return _mediatorContainer.ToolsCommands.Brush.CanExecute();
        }

        public bool GetCanNavigateOnGradientMode()
        {
            return _mediatorContainer.ToolsCommands.Gradient.CanExecute();
        }

        public bool GetCanNavigateOnRadialMode()
        {
            return _mediatorContainer.ToolsCommands.Radial.CanExecute();
        }

        public bool GetCanNavigateOnCropMode()
        {
            return _mediatorContainer.ToolsCommands.Crop.CanExecute();
        }
        #endregion Command Navigation

        #region Init

        private void Init()
        {
            // Starts false until a navigation event arrives.
            _isEnabledTools = false;
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged);
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum module)
        {
            // Cleared before the switch because there is no default branch; unlisted modules leave
            // it false.
            _isEnabledTools = false;

            switch (module)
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

                    _isEnabledTools = true;

                    break;
            }

            // Raised on every navigation, even when the flag is unchanged.
            EnabledToolsdChanged?.Invoke();
        }
        #endregion Init
    }
}
