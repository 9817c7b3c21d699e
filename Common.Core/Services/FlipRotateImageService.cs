/*
 * Flips the image and rotates it clockwise or counter-clockwise. After each change it passes the
 * new orientation on to the layers, the brush service and the document, then records one history
 * step. A flag updated from NavigationToModuleEvent tracks whether these operations are allowed,
 * and the UI queries it through the GetCan methods. The orientation state lives in the document's
 * FlipRotateImageManager; the other components only receive its FlipRotateInfo after each change.
 */
using Common.Core.Interfaces;
using Common.Core.Managers;
using System;
using System.Windows;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using CyraTo;
using Prism.Commands;
using Prism.Mvvm;
using Common.Infrastructure.Events.Navigation;
using CyraTo.Entities;
using Prism.Events;
using Common.Infrastructure.Common.Converter;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.History;
using Common.Localizer.Helpers;


namespace Common.Core.Services
{
    public class FlipRotateImageService 
    {
        /// <summary>
        /// Taken from the application-wide EventContainer rather than passed in.
        /// </summary>
        protected readonly IEventAggregator _eventAggregator;
        private History _history;
        /// <summary>
        /// Supplies the layers manager, flip-rotate manager and brush service. The constructor
        /// reads the two managers once, so it does not pick up a manager the document replaces
        /// later.
        /// </summary>
        private IImageDocument _document;
        private FlipRotateImageManager _flipRotateImageManager;
        private ILayersManager _layersManager;
        /// <summary>
        /// False until the first navigation event arrives, so before any navigation every GetCan
        /// query returns false.
        /// </summary>
        private bool _canRotate;

        public FlipRotateImageService(History history, IImageDocument document)
        { 
            _history = history;
            _document = document;
            _layersManager = _document?.LayersManager;
            _flipRotateImageManager = _document?.FlipRotateImageManager;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }
        private void Init()
        {
            // The handler runs on the UI thread. The final false makes Prism hold the subscription
            // by weak reference, so the subscription alone does not keep this service alive.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread, false);
        }

        void OnNavigationToModuleChanged(NavigationToViewEnum module)
        {
            // Only FlipRotate, CloneAndStamp and Devolop enable the operations; every other listed
            // view and any unlisted value disable them.
            switch (module)
            {
                case NavigationToViewEnum.Base:
                    _canRotate = false;
                    break;
                
                case NavigationToViewEnum.View:
                    _canRotate = false;
                    break;

                case NavigationToViewEnum.Layers:
                    _canRotate = false;
                    break;

                case NavigationToViewEnum.Crop:
                    _canRotate = false;
                    break;

                case NavigationToViewEnum.FlipRotate:
                    _canRotate = true;
                    break;

                case NavigationToViewEnum.Retouch:
                    _canRotate = false;
                    break;



                case NavigationToViewEnum.Basic:
                    _canRotate = false;
                    break;

                case NavigationToViewEnum.Lens:
                    _canRotate = false;
                    break;

                case NavigationToViewEnum.Color:
                    _canRotate = false;
                    break;

                case NavigationToViewEnum.Detail:
                    _canRotate = false;
                    break;

                case NavigationToViewEnum.GradualFilter:
                    _canRotate = false;
                    break;

                case NavigationToViewEnum.Healing:
                    _canRotate = false;
                    break;

                case NavigationToViewEnum.RemoveTool:
                    _canRotate = false;
                    break;

                case NavigationToViewEnum.RadialFilter:
                    _canRotate = false;
                    break;

                case NavigationToViewEnum.CloneAndStamp:
                    _canRotate = true;
                    break;

                case NavigationToViewEnum.Devolop:
                    _canRotate = true;
                    break;

                case NavigationToViewEnum.Transform:
                    _canRotate = false;
                    break;

                default:
                    _canRotate = false;
                    break;
            }
        }
        /// <summary>
        /// All three queries return the same flag, so flipping and rotating are never enabled
        /// separately.
        /// </summary>
        public bool GetCanRotateCCW() {
            return _canRotate;
        }

        public bool GetCanRotateCW() {
            return  _canRotate;
        }

        public bool GetCanFlip() {
            return _canRotate;
        }

        public void RotateCW() {
            // Every transform uses the same order: change the manager's orientation, push it to
            // layers and brush, then update the document, image size, UI and history.
            _flipRotateImageManager.RotateCW();
            UpdateProcessing();
            UpdateDocumentAfterFlipRotate();

        }
        public void RotateCCW() {
            _flipRotateImageManager.RotateCCW();
            UpdateProcessing();
            UpdateDocumentAfterFlipRotate();
        }
        public void FlipVertical() {
            _flipRotateImageManager.FlipVertical();
            UpdateProcessing();
            UpdateDocumentAfterFlipRotate();
        }
        public void FlipHorizontal() {
            _flipRotateImageManager.FlipHorizontal();
            UpdateProcessing();
            UpdateDocumentAfterFlipRotate();
        }

        private void SaveHistoryStep() {
            // string.Format with no arguments returns the translated text unchanged.
            var stepName = string.Format(TranslatorExtension.Translate("Change orientation")); 
            _history.AddStep(stepName);
        }

        #region private  methods

        private void UpdateProcessing() {
            // The true argument passes straight to the layers manager. The brush service receives
            // the same FlipRotateInfo, so both match the manager's current orientation.
            _layersManager.SetImageOrientation(_flipRotateImageManager.FlipRotateInfo, true);
            _document.BrushService.SetImageOrientation(_flipRotateImageManager.FlipRotateInfo);
        }

        private void UpdateDocumentAfterFlipRotate()
        {
            _document.SetImageOrientation(_flipRotateImageManager.FlipRotateInfo);
            // The size update follows the document update and comes before RaiseUIUpdate, so the
            // UI is notified only after both have changed.
            _flipRotateImageManager.UpdateImageSize();
            _flipRotateImageManager.RaiseUIUpdate();
            // The history step comes last, after every component holds the new orientation.
            SaveHistoryStep();
        }

        #endregion
    }

}
