/*
 * Turns the toolbar's share and export choices into Prism event-aggregator messages, and passes
 * module navigation back to the view. Each public action publishes its own request event and then
 * PopupActionSelectedEvent with true, so listeners for a popup choice hear of it after the request
 * is sent. Navigation events are handled on the UI thread and forwarded to
 * CurrentShareModeIsChangedAction.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PopupEvents;
using Common.Infrastructure.Events.ShareEvents;
using Common.Infrastructure.Logics;
using Prism.Events;
using System;

namespace Aurora.TopToolbar.Models
{
    public class ShareModesModel
    {
        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// The owner sets this after construction. Navigation events that arrive while it is null
        /// are dropped, not queued.
        /// </summary>
        public Action<NavigationToViewEnum> CurrentShareModeIsChangedAction;

        public ShareModesModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        public void ExportImage()
        {
            _eventAggregator.GetEvent<OpenExportDialog>().Publish();
            _eventAggregator.GetEvent<PopupActionSelectedEvent>().Publish(true);
        }

        public void ShareMail()
        {
            _eventAggregator.GetEvent<ShareByEmail>().Publish(true);
            _eventAggregator.GetEvent<PopupActionSelectedEvent>().Publish(true);
        }

        public void ShareTwitter()
        {
            _eventAggregator.GetEvent<ShareToTwitter>().Publish(true);
            _eventAggregator.GetEvent<PopupActionSelectedEvent>().Publish(true);
        }

        public void ShareFacebook()
        {
            _eventAggregator.GetEvent<ShareToFacebook>().Publish(true);
            _eventAggregator.GetEvent<PopupActionSelectedEvent>().Publish(true);
        }

        private void Init()
        {
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
        }

        private void OnNavigationToModule(NavigationToViewEnum view)
        {
            CurrentShareModeIsChangedAction?.Invoke(view);
        }
    }
}
