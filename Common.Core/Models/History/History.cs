/*
 * Records an undo history of an image document as a list of snapshots and keeps a pointer to the
 * current one. Each snapshot holds copies of the layers, the crop and the flip/rotate state, plus
 * the current layer ID. AddStep builds a snapshot and drops any steps after the current one. It
 * then registers layer images and masks, including masks nested in filter trees, with
 * HistoryResources, appends the step and reports the newest-first list to the HistoryManager.
 * Undo, Redo and ToStep only move the pointer and hand the chosen step to
 * HistoryCurrentStepChanged; the document is only read here, never written.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers;
using Common.Core.Services;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;

namespace Common.Core.Models.History
{
    public class History
    {
        #region Fields
        
        private INumberGeneratorService _numberGeneratorService;
        /// <summary>
        /// Ordered oldest to newest; the index of the current step in this list drives Undo, Redo
        /// and the can-undo/redo checks.
        /// </summary>
        private List<HistoryStepModel> _historySteps;
        private HistoryManager _historyManager;
        private ILayersManager _layerManager;
        /// <summary>
        /// Stays null until the first AddStep, so IndexOf gives -1 and both undo and redo are
        /// refused.
        /// </summary>
        private HistoryStepModel _currentHistoryStep;
        private IImageDocument _document;

        #endregion

        #region public

        public HistoryResources HistoryResources { get; private set; }

        #endregion

        #region constructors


        /// <summary>
        /// The document must be non-null because its LayersManager is read at once; step IDs come
        /// from the generator that Init creates for this History.
        /// </summary>
        public History(HistoryManager historyManager, IImageDocument document)
        {
            _historyManager = historyManager;
            _document = document;
            _layerManager = _document.LayersManager;

            Init();
        }

        #endregion

        #region methods

        public void Undo()
        {
            // Example: with three steps and the current one at index 2, undo moves to index 1; at
            // index 0, or with no current step (-1), nothing happens.
            int currentHistoryStepIndex = _historySteps.IndexOf(_currentHistoryStep);

            if (currentHistoryStepIndex > 0)
            {
                ToStep(_historySteps[currentHistoryStepIndex - 1].ID);
            }
        }

        public bool GetCanUndo()
        {
            if (_historySteps.IndexOf(_currentHistoryStep) > 0)
            {
                return true;
            }
            return false;
        }

        public bool GetCanRedo()
        {
            if (_historySteps.IndexOf(_currentHistoryStep) < _historySteps.Count - 1)
            {
                return true;
            }
            return false;
        }

        public void Redo()
        {
            int currentHistoryStepIndex = _historySteps.IndexOf(_currentHistoryStep);

            if (currentHistoryStepIndex < _historySteps.Count - 1)
            {
                ToStep(_historySteps[currentHistoryStepIndex + 1].ID);
            }
        }

        public void ToStep(uint historyId)
        {
            // Returning early avoids notifying the manager when the requested step is already
            // current.
            if (_currentHistoryStep != null && _currentHistoryStep.ID == historyId)
            {
                return;
            }

            // An unknown ID leaves the current step unchanged, yet the manager is still notified
            // below with that same step.
            HistoryStepModel step = _historySteps.FirstOrDefault(x => x.ID == historyId);
            if (step != null)
            {
                _currentHistoryStep = step;
            }

            _historyManager.HistoryCurrentStepChanged(_currentHistoryStep);
        }

       /// Записывает новый шаг в историю.
        public void AddStep(string stepName, string stepInfo = null)
        {
            // A null step means the document has no LayersManager, so nothing is recorded and no
            // notification is sent.
            HistoryStepModel step = CreateHistoryStep(_document, stepName, stepInfo);

            if (step == null)
            {
                return;
            }

            // Undoing and then adding discards the redo tail, so the new step always directly
            // follows the current one.
            DeleteNextStepsAfterCurrent();

            FillResources(step);

            _historySteps.Add(step);
            _currentHistoryStep = step;
            _historyManager.HistoryStepsChanged(GetHistoryList(), _currentHistoryStep.ID);
        }

        /// <summary>
        /// Cast and Reverse are deferred, so the sequence shows the list as it is when enumerated,
        /// not when this is called.
        /// </summary>
        public IEnumerable<IHistoryStepInfo> GetHistoryList()
        {
            return _historySteps
                .Cast<IHistoryStepInfo>()
                .Reverse();
        }

        /// <summary>
        /// Returns 0 when no step exists, while IsCheckPoint answers false in that case even for 0.
        /// </summary>
        public uint GetCheckPoint()
        {
            if (_currentHistoryStep != null)
            {
                return _currentHistoryStep.ID;
            }

            return 0;
        }

        public bool IsCheckPoint(uint checkPoint)
        {
            return _currentHistoryStep != null &&
                   _currentHistoryStep.ID == checkPoint;
        }

        #endregion

        #region private methods

        private void DeleteNextStepsAfterCurrent()
        {
            int currentHistoryStepIndex = _historySteps.IndexOf(_currentHistoryStep);

            // Example: with four steps and the current one at index 1, two steps are removed
            // starting at index 2.
            if (currentHistoryStepIndex + 1 < _historySteps.Count)
            {
                _historySteps.RemoveRange(currentHistoryStepIndex + 1,
                                          _historySteps.Count - currentHistoryStepIndex - 1);
            }

            CleanResources();
        }

        private HistoryStepModel CreateHistoryStep(IImageDocument document, string stepName, string stepInfo)
        {
            if (document.LayersManager == null)
            {
                return null;
            }

            List<ILayer> clonedLayers = document.LayersManager.CloneLayers();
            uint historyStepId = _numberGeneratorService.GetNextID();

            // Assumes a current layer exists and that ImageStorage and FlipRotateImageManager are
            // set; a null among them throws NullReferenceException.
            uint currentLayerId = document.LayersManager.CurrentLayer.ID;

            ICropAdjustment cropAdjustment = CopyCropAdjustment(document.ImageStorage.CropAdjustment);

            FlipRotateInfo flipRotateInfo = CopyFlipRotateInfo(document.FlipRotateImageManager.FlipRotateInfo);

            return new HistoryStepModel(clonedLayers, cropAdjustment, flipRotateInfo, currentLayerId, historyStepId, stepName, stepInfo);
        }

        /// <summary>
        /// A new CropAdjustment receives the four crop fields, so reassigning the document's crop
        /// properties later does not alter the stored step; null stays null.
        /// </summary>
        private ICropAdjustment CopyCropAdjustment(ICropAdjustment cropAdjustment)
        {
            if (cropAdjustment == null)
            {
                return null;
            }

            return new CropAdjustment()
            {
                CropAngle = cropAdjustment.CropAngle,
                CropCenter = cropAdjustment.CropCenter,
                CropLocation = cropAdjustment.CropLocation,
                CropSize = cropAdjustment.CropSize
            };
        }

        /// <summary>
        /// Returns a separate instance, so the step never shares the document's FlipRotateInfo
        /// object.
        /// </summary>
        private FlipRotateInfo CopyFlipRotateInfo(FlipRotateInfo flipRotateInfo)
        {
            var result = new FlipRotateInfo();
                
            result.SetFlipRotateInfo(flipRotateInfo);

            return result;
        }

        private void FillResources(HistoryStepModel step)
        {
            step.Layers.ForEach(x =>
                {
                    // Image layers are cast to DataModels.Layer and their source is registered
                    // under the layer ID; an image layer of another class would throw
                    // InvalidCastException.
                    if (x.LayerType == LayerTypeEnum.Image)
                    {
                        HistoryResources.AddToResources(x.ID, ((DataModels.Layer)x).ImageSource);
                    }
                    HistoryResources.AddMask(x.MaskState, x.Mask);
                    FillResourcesForFilter(x.FiltersGroup.Filters.ToList());
                });
        }

        /// <summary>
        /// Walks the filter tree depth first through SubFilters; a null list ends that branch.
        /// </summary>
        private void FillResourcesForFilter(List<IFilterDTO> filtersList)
        {
            if (filtersList == null)
            {
                return;
            }

            filtersList.ForEach(y =>
                {
                    HistoryResources.AddMask(y.MaskState, y.Mask);

                    FillResourcesForFilter(y.SubFilters);
                });
        }

        private void Init()
        {
            HistoryResources = new HistoryResources();

            _historySteps = new List<HistoryStepModel>();

            _numberGeneratorService = new NumberGeneratorService();
        }

        private void CleanResources()
        {
        }
        private void TryDeleteFilterFromTextureOverlayCollection(uint filterID, string pathToFile)
        {
        }
        #endregion
    }
}
