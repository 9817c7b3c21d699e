using Common.Infrastructure.DataModels;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Prism.Events;
using System;

namespace Common.ProgressIndicator.Models
{
    class UIBlockerModel
    {
        private readonly IEventAggregator _eventAggregator;

        #region Public events
        /// <summary>
        /// UI Enabled changed - delegate 
        /// </summary>
        public event Action<bool> UIEnabledChanged;
        #endregion

        public UIBlockerModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        private void Init()
        {
            //Set subscription of vent BlockUI and take the action OnBlockUI
            _eventAggregator.GetEvent<BlockUI>().Subscribe(OnBlockUI);
            // Default Subscribe runs handlers on the publisher's thread. The window access
            // downstream relies on publishers being on the UI thread, as ProgressIndicatorModel's
            // are.
            _eventAggregator.GetEvent<UnblockUI>().Subscribe(OnUnblockUI);
        }

        //Event rised, when block UI must be rised
        private void OnBlockUI()
        {
            // Blocking means the UI is disabled, hence false here and true on unblock.
            RaiseUIEnabledChanged(false);
        }

        private void OnUnblockUI()
        {
            RaiseUIEnabledChanged(true);
        }

        private void RaiseUIEnabledChanged(bool isUIEnabled)
        {
            UIEnabledChanged?.Invoke(isUIEnabled);
        }

    }
}
