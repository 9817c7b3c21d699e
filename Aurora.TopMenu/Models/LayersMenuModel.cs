/*
 * Backs the layers menu's add-layer items. A single flag gates both actions. It starts false and,
 * on each NavigationToModuleEvent, takes the CommandImageLayerCreate permission for the eleven
 * editing modules and false for any other module. The layers service is taken from the container's
 * current document whenever NewDocumentCreated fires, so adding needs both an editing module and a
 * document seen since construction. Image layers are loaded from disk on a pool thread and
 * inserted after the current layer once the image has been read.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Aurora.Core.Documents;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.LoadImage.Models;
using Prism.Events;

namespace Aurora.TopMenu.Models
{
    public class LayersMenuModel
    {
        #region Fields

        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Taken from the container's current document, not from the event argument; null until the
        /// first NewDocumentCreated, and null again if no document is current at that moment.
        /// </summary>
        private ILayersService _layersService;

        private bool _isEnabledAddLayers;

        #endregion Fields

        #region Events

        public Action EnabledAddLayersChanged;

        #endregion Events

        #region Constructors

        public LayersMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        #endregion Constructors

        #region AddLayer

        public void AddAdjustmentLayer()
        {
            // If either check fails, the call does nothing and reports nothing.
            if (_isEnabledAddLayers &&_layersService != null)
            {
                _layersService.AddAdjustmentLayerAfterCurrent();
            }
        }

        public void AddImageLayer(string pathToFile)
        {
            if (_isEnabledAddLayers && _layersService != null)
            {
                // Loading runs on a thread-pool thread so the menu does not wait on file reads.
                // The layer is added back on the caller's synchronization context when there is one.
                ILayersService layersService = _layersService;
                // Captured before Task.Run, because inside the task SynchronizationContext.Current
                // belongs to the pool thread, not the caller.
                SynchronizationContext callerContext = SynchronizationContext.Current;
                Task.Run(() =>
                {
                    // A new loader is created per call, so concurrent adds do not share loader
                    // state.
                    TextureLoader loader = new TextureLoader();
                    loader.LoadImage(pathToFile, true);
                    // A failed load leaves the document untouched, and the caller gets no error
                    // because the task is not awaited.
                    if (loader.Image == null)
                        return;

                    // The layer is named by file name only, and the full path is passed alongside;
                    // for example, a path ending in photos\a.png yields the name a.png.
                    if (callerContext != null)
                        callerContext.Post(_ => layersService.AddImageLayerAfterCurrent(loader.Image, Path.GetFileName(pathToFile), pathToFile), null);
                    else
                        layersService.AddImageLayerAfterCurrent(loader.Image, Path.GetFileName(pathToFile), pathToFile);
                });
            }
        }

        /// <summary>
        /// Reports only the module-and-permission gate; the null-service check happens inside the
        /// action itself.
        /// </summary>
        public bool GetCanAddAdjustmentLayer()
        {
            return _isEnabledAddLayers;
        }

        public bool GetCanAddImageLayer()
        {
            return _isEnabledAddLayers;
        }

        #endregion AddLayer

        #region Init

        private void Init()
        {
            _isEnabledAddLayers = false;
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged);
        }

        private void OnNewDocumentCreated(IImageDocument document)
        {
            // The event's document argument is ignored in favour of the container's current
            // document.
            _layersService = AuroraImageDocumentContainer.Instance.CurrentImageDocument?.LayersService;
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum module)
        {
            // Reset before the switch because there is no default branch.
            _isEnabledAddLayers = false;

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

                    // The permission is read again on every navigation, so a permission change
                    // takes effect at the next module switch.
                    _isEnabledAddLayers = ApplicationHelper.Instance.IsEnabled(PermissionEnum.CommandImageLayerCreate);

                    break;
            }

            EnabledAddLayersChanged?.Invoke();
        }

        #endregion Init
    }
}
