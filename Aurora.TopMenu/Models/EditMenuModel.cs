/*
 * Backs the edit menu's undo and redo items for whichever image document is current. Two gate
 * flags come from navigation events. They become true only for the eleven editing modules listed
 * in the handler, and false for any other module. GetCanUndoInHistory and GetCanRedoInHistory
 * combine that gate with the current document's history. Both change callbacks fire on every
 * navigation and on every history step, so listeners re-query the getters. UndoInHistory and
 * RedoInHistory act on the document held by the container at call time and do not read the gate
 * flags.
 */
using System;
using Aurora.Core.Documents;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Core.Events.HistoryEvents;
using Prism.Events;

namespace Aurora.TopMenu.Models
{
    public class EditMenuModel
    {
        #region Fields

        /// <summary>
        /// Shared Prism aggregator from the global event container; Init uses it to subscribe to
        /// navigation and history events.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Module gate for undo; stays false until a NavigationToModuleEvent names one of the
        /// editing modules.
        /// </summary>
        private bool _canUndoInHistory;

        private bool _canRedoInHistory;

        #endregion

        #region Events

        /// <summary>
        /// Public delegate fields rather than C# events, so assigning with = replaces any earlier
        /// listener instead of adding to it.
        /// </summary>
        public Action CanUndoInHistoryChanged;

        public Action CanRedoInHistoryChanged;

        #endregion Events

        #region Constructors

        public EditMenuModel()
        {
            // Must be set before Init runs, because Init subscribes through it.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        #endregion Constructors

        #region UndoInHistory / RedoInHistory

        public void UndoInHistory()
        {
            // Looked up on each call rather than cached, so undo always targets the document that
            // is current now.
            var currentImageDocument = AuroraImageDocumentContainer.Instance.CurrentImageDocument;
            if (currentImageDocument == null)
                return;

            currentImageDocument.History.Undo();
        }

        public void RedoInHistory()
        {
            var currentImageDocument = AuroraImageDocumentContainer.Instance.CurrentImageDocument;
            if (currentImageDocument == null)
                return;

            currentImageDocument.History.Redo();
        }

        /// <summary>
        /// Checks the module gate first, so the document's history is consulted only while an
        /// editing module is active. With no document open, there is nothing to undo or redo.
        /// </summary>
        public bool GetCanUndoInHistory()
        {
            // With the gate open and no document, the null-conditional gives null, and null ==
            // true is false, so the method returns false.
            if (_canUndoInHistory)
                return AuroraImageDocumentContainer.Instance.CurrentImageDocument?.History.GetCanUndo() == true;
            return false;
        }

        public bool GetCanRedoInHistory()
        {
            if (_canRedoInHistory)
                return AuroraImageDocumentContainer.Instance.CurrentImageDocument?.History.GetCanRedo() == true;
            return false;
        }

        #endregion UndoInHistory / RedoInHistory

        #region Init

        private void Init()
        {
            // Both start closed; a model built after the user has already navigated stays closed
            // until the next navigation event.
            _canUndoInHistory = false;
            _canRedoInHistory = false;

            _eventAggregator.GetEvent<CurrentStepChanged>().Subscribe(OnHistoryCurrentStepChanged);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged);
        }

        #endregion Init

        #region Event handlers

        private void OnNavigationToModuleChanged(NavigationToViewEnum mode)
        {
            // Cleared first because the switch has no default branch; any module not listed leaves
            // both flags false.
            _canUndoInHistory = false;
            _canRedoInHistory = false;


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

                    _canUndoInHistory = true;
                    _canRedoInHistory = true;

                    break;
            }

            // Raised on every navigation, even when the flags end up unchanged.
            CanUndoInHistoryChanged?.Invoke();
            CanRedoInHistoryChanged?.Invoke();
        }

        /// <summary>
        /// The step number is ignored; the callbacks only prompt listeners to call the getters
        /// again.
        /// </summary>
        private void OnHistoryCurrentStepChanged(uint obj)
        {
            CanUndoInHistoryChanged?.Invoke();
            CanRedoInHistoryChanged?.Invoke();
        }

        #endregion Event handlers
    }
}
