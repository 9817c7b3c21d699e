/*
 * Backs the view menu: zoom, compare, full-screen, panel visibility, background and clipping
 * actions are forwarded to the shared mediator's content, panel and tool commands. No availability
 * is stored here. Each getter asks the matching command's CanExecute when called, and
 * EnabledViewsChanged fires on every NavigationToModuleEvent only as a prompt to ask again. The
 * show and hide captions are properties evaluated on each read, so they follow the translator's
 * current state. Every action dereferences the mediator container, which Init resolves.
 */
using System;
using System.Windows.Media;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Localizer.Helpers;
using Prism.Events;

namespace Aurora.TopMenu.Models
{
    public class ViewMenuModel
    {
        #region Constants

        /// <summary>
        /// Expression-bodied properties, not constants: each read calls the translator again, so
        /// the result is never cached.
        /// </summary>
        internal string SHOW_LAYERS_PANEL => TranslatorExtension.Translate("Show Layers");

        internal string HIDE_LAYERS_PANEL => TranslatorExtension.Translate("Hide Layers");

        internal string SHOW_HISTOGRAM_PANEL => TranslatorExtension.Translate("Show Historgam");

        internal string HIDE_HISTOGRAM_PANEL => TranslatorExtension.Translate("Hide Historgam");

        internal string SHOW_IMAGEINFO_PANEL => TranslatorExtension.Translate("Show Image Info");

        internal string HIDE_IMAGEINFO_PANEL => TranslatorExtension.Translate("Hide Image Info");

        internal string SHOW_PRESETS_PANEL => TranslatorExtension.Translate("Show Presets");

        internal string HIDE_PRESETS_PANEL => TranslatorExtension.Translate("Hide Presets");

        internal string SHOW_TOOLBAR => TranslatorExtension.Translate("Show Toolbar");

        internal string HIDE_TOOLBAR => TranslatorExtension.Translate("Hide Toolbar");

        internal string SHOW_ALL_TOOLBARS => TranslatorExtension.Translate("Show All Toolbars");

        internal string HIDE_ALL_TOOLBARS => TranslatorExtension.Translate("Hide All Toolbars");

        #endregion Constants

        #region Fields

        /// <summary>
        /// Resolved in Init; each action and getter below dereferences it.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;

        /// <summary>
        /// Protected, so derived models can use the same aggregator.
        /// </summary>
        protected readonly IEventAggregator _eventAggregator;

        #endregion Fields

        #region Events

        /// <summary>
        /// Delegate field; assigning with = replaces any earlier listener.
        /// </summary>
        public Action EnabledViewsChanged;

        #endregion Events

        #region Constructors

        public ViewMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        #endregion Constructors

        #region Init

        private void Init()
        {
            // The subscription is made before the mediator is resolved; the handler only raises
            // the callback, so it does not need the mediator.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationModuleChanged);
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
        }

        private void OnNavigationModuleChanged(NavigationToViewEnum obj)
        {
            // The module argument is ignored; any navigation prompts a fresh CanExecute query.
            EnabledViewsChanged?.Invoke();
        }

        #endregion Init

        #region Zoom

        public void FitToScreen()
        {
            // Zoom actions go to the ContentCommands group, while the panel toggles further down
            // go to PanelsVisibilityCommands.
            _mediatorContainer.ContentCommands.FitToScreen.Execute();
        }

        public void Zoom100()
        {
            _mediatorContainer.ContentCommands.Zoom100.Execute();
        }

        public void ZoomIn()
        {
            _mediatorContainer.ContentCommands.ZoomIn.Execute();
        }

        public void ZoomOut()
        {
            _mediatorContainer.ContentCommands.ZoomOut.Execute();
        }

        public bool GetCanFitToScreen()
        {
            return _mediatorContainer.ContentCommands.FitToScreen.CanExecute();
        }

        public bool GetCanZoom100()
        {
            return _mediatorContainer.ContentCommands.Zoom100.CanExecute();
        }

        public bool GetCanZoomIn()
        {
            return _mediatorContainer.ContentCommands.ZoomIn.CanExecute();
        }

        public bool GetCanZoomOut()
        {
            return _mediatorContainer.ContentCommands.ZoomOut.CanExecute();
        }

        /// <summary>
        /// Compare, ChangeBackground and ShowClipping have no availability getter in this model.
        /// </summary>
        public void Compare()
        {
            _mediatorContainer.ContentCommands.Compare.Execute();
        }

        public void HideAllToolbars()
        {
            // Runs the combined PanelsVisibilityChange command, the same one GetCanHideAllToolbars
            // queries.
            _mediatorContainer.PanelsVisibilityCommands.PanelsVisibilityChange.Execute();
        }

        public bool GetCanHideAllToolbars()
        {
            return _mediatorContainer.PanelsVisibilityCommands.PanelsVisibilityChange.CanExecute();
        }

        public void FullScreenView()
        {
            _mediatorContainer.ContentCommands.FullScreen.Execute();
        }

        public bool GetCanFullScreenView()
        {
            return _mediatorContainer.ContentCommands.FullScreen.CanExecute();
        }

        public void ShowHidePresetsPanel()
        {
            _mediatorContainer.PanelsVisibilityCommands.PresetsPanelVisibilityChange.Execute();
        }

        public bool GetCanShowHidePresetsPanel()
        {
            return _mediatorContainer.PanelsVisibilityCommands.PresetsPanelVisibilityChange.CanExecute();
        }

        /// <summary>
        /// Toggles the right panel through its own visibility command, separate from the layers,
        /// histogram and image-info toggles.
        /// </summary>
        public void ShowHideRightPanel()
        {
            _mediatorContainer.PanelsVisibilityCommands.RightPanelVisibilityChange.Execute();
        }

        public bool GetCanShowHideRightPanel()
        {
            return _mediatorContainer.PanelsVisibilityCommands.RightPanelVisibilityChange.CanExecute();
        }

        public void ShowHideLayersPanel()
        {
            _mediatorContainer.PanelsVisibilityCommands.LayersPanelVisibilityChange.Execute();
        }

        public bool GetCanShowHideLayersPanel()
        {
            return _mediatorContainer.PanelsVisibilityCommands.LayersPanelVisibilityChange.CanExecute();
        }

        public void ShowHideHistogram()
        {
            // Uses the HistoharmPanelVisibilityChange command, which the matching getter also
            // queries.
            _mediatorContainer.PanelsVisibilityCommands.HistoharmPanelVisibilityChange.Execute();
        }

        public bool GetCanShowHideHistogram()
        {
            return _mediatorContainer.PanelsVisibilityCommands.HistoharmPanelVisibilityChange.CanExecute();
        }

        public void ChangeBackground(SolidColorBrush color)
        {
            // The only action that takes an argument; the brush is passed unchanged to the
            // command's Execute.
            _mediatorContainer.PanelsVisibilityCommands.ChangeBackground.Execute(color);
        }

        public void ShowHideImageInfo()
        {
            _mediatorContainer.PanelsVisibilityCommands.ImageInfoVisibilityChange.Execute();
        }

        public bool GetCanShowHideImageInfo()
        {
            return _mediatorContainer.PanelsVisibilityCommands.ImageInfoVisibilityChange.CanExecute();
        }

        public void ShowClipping()
        {
            // The clipping toggle lives in the tools command group, not in the panel visibility
            // group.
            _mediatorContainer.ToolsCommands.ShowHideClipping.Execute();
        }
    

        #endregion Zoom
    }
}
