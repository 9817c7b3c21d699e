/*
 * Implements layer operations for the UI on top of ILayersManager. Each committed change adds a
 * translated History step, and new image data is stored through CacheManager. Preview methods and
 * state toggles forward without history, while their committing counterparts such as SetBlendMode
 * and SetLayerOpacity record a step. Operations that produce images share one pattern: obtain a
 * MiplImage from the manager, cache it to get a string reference, hand both to the manager, then
 * add the step. Many step names read CurrentLayer after the change, so they name whichever layer
 * the manager has current at that point.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Common.Converter;
using Common.Localizer.Helpers;
using CyraTo;
using CyraTo.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Prism.Events;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;

namespace Common.Core.Services
{
    public class LayersService : ILayersService
    {
        History _history;
        ILayersManager _layersManager;
        CacheManager _cacheManager;

        public LayersService(History history, ILayersManager layersManager, CacheManager cacheManager)
        {
            _history = history;
            _layersManager = layersManager;
            _cacheManager = cacheManager;
        }

        #region Methods

        /// <summary>
        /// Targets the current layer's ID; like SetFiltersAmount, it adds no history step.
        /// </summary>
        public void SetCurrentFiltersAmount(double amount) 
        {
            SetFiltersAmount(_layersManager.CurrentLayer.ID, amount);
        }

        /// <summary>
        /// Preview only; nothing is recorded.
        /// </summary>
        public void PreviewUpdateFiltersAmount(uint layerID, double amount) 
        {          
            _layersManager.PreviewSetFiltersAmount(layerID, amount);                     
        }

        /// <summary>
        /// Delegates to SetLayerOpacity, which records the step.
        /// </summary>
        public void SetCurrentLayerOpacity(double opacity)
        {
            SetLayerOpacity(_layersManager.CurrentLayer.ID, opacity);
        }

        public void PreviewUpdateOpacity(uint layerID, double opacity)
        {
            _layersManager.PreviewSetOpacity(layerID, opacity);
        }

        public void SetCurrentLayout(uint layoutID)
        {
            _layersManager.SetCurrentLayout(layoutID);
        }

        public void SetBlendMode(uint layerID, BlendModeEnum blendMode)
        {
            _layersManager.SetLayerBlendMode(layerID, blendMode);

            // layerID must be present in Layers, because FirstOrDefault otherwise yields null and
            // reading Name throws. The display name from BlendModeEnumConverter goes to AddStep as
            // the second argument.
            var stepName = string.Format(TranslatorExtension.Translate("{0}: Blend"), _layersManager.Layers.FirstOrDefault(x => x.ID == layerID).Name); 
            _history.AddStep(stepName, BlendModeEnumConverter.GetName(blendMode));
        }

        public void PreviewBlendMode(uint layerID, BlendModeEnum blendMode)
        {
            _layersManager.PreviewBlendMode(layerID, blendMode);
        }
        
        /// <summary>
        /// Forwards the mode to restore after a preview; no step is added.
        /// </summary>
        public void ReturnBlendModeAfterPreview(uint layerID, BlendModeEnum blendMode)
        {
            _layersManager.ReturnBlendModeAfterPreview(layerID, blendMode);
        }

        public void SetFiltersAmount(uint layerID, double amount)
        {
            // Committing an amount records no step, unlike opacity or blend mode.
            _layersManager.SetFiltersAmount(layerID, amount);
        }

        public void SetLayerOpacity(uint layerID, double opacity)
        {
            _layersManager.SetLayerOpacity(layerID, opacity);

            // The label takes the current layer's name, not the name of layerID's layer. Opacity
            // is scaled to a percentage and truncated: 0.756 becomes 75.
            var stepName = string.Format(TranslatorExtension.Translate("{0}: Opacity + {1}"), _layersManager.CurrentLayer.Name, (int)(opacity * 100));
            _history.AddStep(stepName);
        }

        public void PrepareFilterDodgeBurn(uint layerID, uint filterDodgeBurnID)
        {
            _layersManager.PrepareFilterDodgeBurn(layerID, filterDodgeBurnID);
           
        }

        public void RemoveLayer(uint layerID)
        {
            // The name is read before RemoveLayer so the step can still label the layer. layerID
            // must exist, because Find otherwise returns null.
            var layers = _layersManager.Layers.ToList();

            var layer = layers.Find(x => x.ID == layerID);
            var temp = layer.Name;


            _layersManager.RemoveLayer(layer.ID);
                     
           var stepName = string.Format(TranslatorExtension.Translate("Layer {0}: Deleted"), temp );
           _history.AddStep(stepName);
        }

        public void AddAdjustmentLayerAfterCurrent()
        {
            _layersManager.AddAdjustmentLayerAfterCurrent();

            var stepName = string.Format(TranslatorExtension.Translate("{0}: Added Layer"), _layersManager.CurrentLayer.Name);
            _history.AddStep(stepName);
        }
        public void AddImageLayerAfterCurrent(MiplImage image, string layerName, string fileName)
        {
            // The file at fileName is registered in the cache first, and the returned string is
            // passed to the manager together with the image.
            var miplImageString = _cacheManager.AddImageFileToCache(fileName);
            _layersManager.AddImageLayerAfterCurrent(image, layerName, miplImageString);

            var stepName = string.Format(TranslatorExtension.Translate("{0}: Added Image Layer"), _layersManager.CurrentLayer.Name);
            _history.AddStep(stepName);
        }

        public void SetCurrentLayer(uint layerID)
        {
            _layersManager.SetCurrentLayer(layerID);        
        }

        public void ChangeLayerEnabled(uint layerID)
        {
            _layersManager.ChangeLayerEnabled(layerID);
        }

        public void MoveLayer(uint layerID, uint moveOverLayerID)
        {
            _layersManager.MoveLayer(layerID, moveOverLayerID);

            // Layer order is read after the move, so the reported position is the new one, counted
            // from 1: a layer at index 2 shows as Position 3.
            var list = _layersManager.Layers.ToList();
            var layer = list.Find(x => x.ID == layerID);

            var stepName = string.Format(TranslatorExtension.Translate("{0}: Moved to Position    {1}"), layer.Name, list.IndexOf(layer) + 1);
            _history.AddStep(stepName);
        }

        public ILayer GetCurrentLayer()
        {
            return _layersManager.CurrentLayer;
        }

        public ILayout GetCurrentLayout()
        {
            return _layersManager.CurrentLayout;
        }

        public IFilterDTO GetLensCorrectionFilter(uint layerID)
        {
            return _layersManager.GetLensCorrectionFilter(layerID);
        }

        public IFilterDTO GetOrCreateLensCorrectionFilter(uint layerID)
        {
            return _layersManager.GetOrCreateLensCorrectionFilter(layerID);
        }

        public bool IsCanContainLensCorrectionFilter(uint layerID)
        {
            return _layersManager.IsCanContainLensCorrectionFilter(layerID);
        }

        public void SetAllFilterDisableForExtraFilter(uint layerID)
        {
            _layersManager.SetAllFilterDisableForExtraFilter(layerID);
        }

        public void SetAllFilterEnableForExtraFilter(uint layerID)
        {
            _layersManager.SetAllFilterEnableForExtraFilter(layerID);
        }

        public IFilterDTO GetFilterDodgeBurn(IFilterDTO filterDodgeBurn)
        {
           return _layersManager.GetFilterDodgeBurn(filterDodgeBurn);
        }

        public void SetShowHotPixels(bool show)
        {
            _layersManager.SetShowHotPixels(show);
        }

        public void SetShowColdPixels(bool show)
        {
            _layersManager.SetShowColdPixels(show);
        }

        public void CompleteErase(uint eraseLayerID)
        {
            // The erase layer's current ImageSource is cached before CompleteErase so the manager
            // receives the cache string. eraseLayerID must exist in Layers.
            var eraseLayer = _layersManager.Layers.FirstOrDefault(x => x.ID == eraseLayerID);
            var imageString = _cacheManager.AddMiplImageToCache(eraseLayer.ImageSource);
            _layersManager.CompleteErase(eraseLayerID, imageString);

            var stepName = TranslatorExtension.Translate("Erase: Apply");
            _history.AddStep(stepName);
        }

        /// <summary>
        /// Erase and PrepareErase return a layer ID from the manager and add no step; only
        /// CompleteErase records one.
        /// </summary>
        public uint Erase(uint eraseLayerID, string layerName)
        {
            return _layersManager.Erase(eraseLayerID,layerName);
        }

        public uint PrepareErase(uint layerID, string layerName)
        {
           return _layersManager.PrepareErase(layerID, layerName);
        }

        public void SetLuminosityMask(uint layerID)
        {
            _layersManager.SetLuminosityMask(layerID);
            var stepName = TranslatorExtension.Translate("Luminosity Mask: Created");
            _history.AddStep(stepName);
        }

        public uint PrepareCloneAndStamp(uint operateOnLayerID)
        {
            return _layersManager.PrepareCloneAndStamp(operateOnLayerID);
        }

        public void CompleteCloneAndStamp(uint cloneAndStampLayerID, string layerName)
        {
            // A null result means there is nothing to commit, so no cache entry and no step are
            // made.
            var image = _layersManager.GetCloneAndStampResult();
            if (image == null)
            { 
                return;
            }

            var imageString = _cacheManager.AddMiplImageToCache(image);
            _layersManager.CompleteCloneAndStamp(cloneAndStampLayerID, image, layerName, imageString);

            var stepName = TranslatorExtension.Translate("Clone And Stamp: Apply");
            _history.AddStep(stepName);
        }

        public void CancelCloneAndStamp(uint cloneAndStampLayerID)
        {
            // Cancelling records nothing in history.
            _layersManager.CancelCloneAndStamp(cloneAndStampLayerID);
        }

        public void MergeLayers(bool onlyVisible)
        {
            // The merged image is taken before RemoveLayers, while the source layers still exist.
            // RemoveLayers returns the ID the new layer is inserted after. GetMergedLayerName runs
            // after the removal, so names of removed layers can be reused.
            var mergedImage = _layersManager.GetStampLayersResult();
            var resultImagePath = _cacheManager.AddMiplImageToCache(mergedImage);
            uint previousCurrentLayerId = _layersManager.RemoveLayers(onlyVisible);
            _layersManager.AddImageLayerAfterLayer(new AddImageLayerParameters(mergedImage, 
                                                        GetMergedLayerName(), 
                                                        resultImagePath, 
                                                        previousCurrentLayerId                                                       
                                                        ,ImageMappingModes.Unchanged, 
                                                         true));

            var stepName = string.Format(TranslatorExtension.Translate("{0}: Added Merged Layer "), _layersManager.CurrentLayer.Name);
            _history.AddStep(stepName);
        }

        public void StampLayers()
        {          
            // Unlike MergeLayers, no layer is removed. The stamped image is inserted after the
            // current layer, and the step name reads CurrentLayer after the insertion.
            var stampImage = _layersManager.GetStampLayersResult();
            var resultImagePath = _cacheManager.AddMiplImageToCache(stampImage);
            _layersManager.AddImageLayerAfterLayer(new AddImageLayerParameters(stampImage,
                                                        TranslatorExtension.Translate("Stamped Layer"),
                                                        resultImagePath,
                                                        _layersManager.CurrentLayer.ID
                                                        ,ImageMappingModes.Unchanged, 
                                                         true));

            var stepName = string.Format(TranslatorExtension.Translate("{0}: Added Stamped Layer"), _layersManager.CurrentLayer.Name);
            _history.AddStep(stepName);
        }

        public void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode)
        {
           // The false argument passes straight to the manager. The step text shows the enum
           // member name through string.Format.
           _layersManager.SetImageMappingMode(layerId, imageMappingMode, false);
            var stepName = string.Format(TranslatorExtension.Translate("{0}: Texture Scale Mode Changed to {1}"), _layersManager.CurrentLayer.Name, imageMappingMode);
            _history.AddStep(stepName);
        }

        public TransformPreparedImages PrepareTransform(uint layerId)
        {
           return _layersManager.PrepareTransform(layerId);
        }

        public void SetTransformMatrix(uint layerId, Matrix matrix)
        {
            // Passes false and true straight to the manager's wait-render setter. The step is
            // labelled with the current layer's name.
            _layersManager.SetTransformMatrixWaitRender(layerId, matrix, false, true);
            var stepName = string.Format(TranslatorExtension.Translate("{0}: Transform"), _layersManager.CurrentLayer.Name);
            _history.AddStep(stepName);
        }

        public Dictionary<string, object> GetFilterExpandedData(uint layerId, Common.Infrastructure.Enums.Filters filterType)
        {
            return this._layersManager.GetFilterExpandedData(layerId, filterType);
        }

        string GetMergedLayerName()
        {
            // Returns the first free Merged Layer n counting from 1. With Merged Layer 1 and
            // Merged Layer 2 present it returns Merged Layer 3; with only Merged Layer 2 present
            // it returns Merged Layer 1. The loop ends because the name list is finite.
            int n = 1;
            var names = _layersManager.Layers.Select(x => x.Name).ToList();
            while (true)
            {
                var mergedLayerName = "Merged Layer " + n;
                if (names.Contains("Merged Layer " + n))
                    n++;
                else
                    return mergedLayerName;
            }
        }
        public void SetLayerName(uint layerId, string name)
        {
            _layersManager.SetLayerName(layerId, name);
            // The step label Rename is passed untranslated, with the new name as the second
            // argument.
            _history.AddStep("Rename", name);
        } 
        #endregion

    }
}
