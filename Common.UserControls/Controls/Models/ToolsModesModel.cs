/*
 * Connects tool navigation in both directions. Each Navigate method asks the NavigationManager
 * singleton to open one tool module. The constructor takes the shared event aggregator and
 * subscribes to NavigationToModuleEvent, so every navigation target, whatever raised it, is
 * forwarded on the UI thread to CurrentToolModeIsChangedAction.
 */
using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Prism.Events;

namespace Common.UserControls.Controls.Models
{
    public class ToolsModesModel
    {
        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Public field set by the owner after construction; while it is null, incoming events are
        /// dropped by the null-conditional call.
        /// </summary>
        public Action<NavigationToViewEnum> CurrentToolModeIsChangedAction;

        public ToolsModesModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        public void NavigateToCrop()
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.ImageCropTool);
        }

        public void NavigateToTransform()
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Transform);
        }

        public void NavigateToCloneStamp()
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Clone);
        }

        public void NavigateToErase()
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.MaskEraser);
        }


        private void Init()
        {
            // ThreadOption.UIThread makes Prism deliver the payload on the UI thread, so the
            // handler can change bound properties directly.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
        }

        private void OnNavigationToModule(NavigationToViewEnum view)
        {
            CurrentToolModeIsChangedAction?.Invoke(view);
        }
    }
}
