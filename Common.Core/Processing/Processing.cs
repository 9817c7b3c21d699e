/*
 * Processing wraps a ProcessorWrapper and forwards most layer, effect, mask, crop and transform
 * calls to it unchanged. It keeps one brush controller bound to a single layer. Brush calls go
 * through that controller and become no-ops while it is null. Mask edits either reuse the
 * controller or work through a temporary one, so the stored controller stays consistent. Render
 * turns RenderSetting flags into an update rectangle, the rendered image and optional original,
 * histogram and mask images, then hands the result to RenderFinished. Work arrives through a
 * RenderQueueProcessing built around this instance. Dispose stops that queue and releases the
 * controller and wrapper, and both ExportImage overloads call Dispose after writing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Models;
using Common.Core.MiplModels;
using Common.Core.Operations;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using CyraTo;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;

namespace Common.Core.Processing
{
    public partial class Processing : Interfaces.IProcessing, Interfaces.IProcessingExtended
    {
        #region Private members

        /// <summary>
        /// Used only to write exported images to a file; set to null on Dispose.
        /// </summary>
        private CommonWrapper _commonWrapper;
        /// <summary>
        /// Built with the settings' HistogramBackground and fed the last result image whenever a
        /// render asks for histograms.
        /// </summary>
        private HistogramWrapper _histogramWrapper;
        /// <summary>
        /// The single live brush controller; its IdLayer decides which layer brush strokes, the
        /// update rectangle and mask rendering refer to. Null means no brush session, and most
        /// brush methods then return without doing anything.
        /// </summary>
        private BrushControllerWrapper _brushController;
        /// <summary>
        /// Constructed with this instance; its QueueStopped event is what sets IsProcessingStopped.
        /// </summary>
        private RenderQueueProcessing _queueProcessing;
        private ProcessingSettings _processingSettings;
        /// <summary>
        /// Starts true so the first Main render creates bitmaps eagerly; Render clears it after
        /// that render.
        /// </summary>
        private bool _firstRenderFitToScreen = true;
        /// <summary>
        /// Init overwrites this from ProcessingType: true only for LowRes. It is passed into every
        /// ImageVary the renders build.
        /// </summary>
        private bool _isLowResolution = true;

        /// <summary>
        /// Set together with _idRenderMaskLayout by SetRenderMask; when true, Render attaches a GL
        /// mask to the current image.
        /// </summary>
        private bool _isRenderMask;
        /// <summary>
        /// Layer whose mask RenderGLMask draws; 0 means no mask is produced.
        /// </summary>
        private uint _idRenderMaskLayout;
        private bool _disposed;
        protected FlipRotateInfo _flipRotateInfo;
        private ProcessingTypeEnum _processingType;
        /// <summary>
        /// True only from the start of an abortable render until RenderImage finishes, so
        /// GetCanAbortRendering reports whether the in-flight stage can still be aborted.
        /// </summary>
        private bool _canAbortRendering;
        /// <summary>
        /// Set by AbortProcessing and reset at the start of each Render. Render checks it right
        /// after RenderImage to drop the aborted result.
        /// </summary>
        private bool _isRenderAborted;

        #endregion

        #region Public members

        public System.Action<Interfaces.IRenderSetting> RenderStarted { get; set; }
        public System.Action<Interfaces.IRenderResult> RenderFinished { get; set; }
        public System.Action ProcessingStopped { get; set; }
        /// <summary>
        /// Set by OnQueueStopped; nothing shown here sets it back to false.
        /// </summary>
        public bool IsProcessingStopped { get; private set; }
        public FlipRotateInfo FlipRotateInfo { get => _flipRotateInfo; set => _flipRotateInfo = value; }
        
        protected ProcessingTypeEnum ProcessingType { get => _processingType; set => _processingType = value; }
        /// <summary>
        /// Created in Init and set to null in Dispose, so the forwarding methods need an instance
        /// that has not been disposed.
        /// </summary>
        protected ProcessorWrapper ProcessorWrapper { get; set; }
        
        #endregion

        /// <summary>
        /// Rejects null settings before any field is set. Init then builds the wrappers and queue.
        /// </summary>
        public Processing(ProcessingTypeEnum processingType, ProcessingSettings processingSettings, FlipRotateInfo flipRotateInfo)
        {
            if (processingSettings == null)
            {
                throw new Exception("ProcessingSettings is null");
            }

            _processingSettings = processingSettings;
            _flipRotateInfo = flipRotateInfo;
            ProcessingType = processingType;
            
            // Init must run after ProcessingType is assigned because it reads it to decide the
            // low-resolution flag.
            Init();
        }

        /// <summary>
        /// Chains to the main constructor first so that Init has created ProcessorWrapper before
        /// the processor is handed to it.
        /// </summary>
        public Processing(MiplImageProcessor miplProcessor, ProcessingTypeEnum processingType, ProcessingSettings processingSettings, FlipRotateInfo flipRotateInfo)
            : this(processingType, processingSettings, flipRotateInfo)
        {
            SetMiplImageProcessor(miplProcessor);
        }

        public MiplImageProcessor CopyMiplImageProcessor()
        {
            return ProcessorWrapper.GetCopyImageProcessor();
        }

        public MiplImageProcessor CopyMiplImageProcessorForPreview(List<string> noRenderEffectsNames)
        {
            return ProcessorWrapper.GetCopyProcessorForPreview(noRenderEffectsNames);
        }

        public void SetMiplProcessor(MiplImageProcessor processor)
        {
            ProcessorWrapper.SetMiplProcessor(processor);
        }

        public void SetRenderMask(uint idLayout, bool isRenderMask)
        {
            _idRenderMaskLayout = idLayout;
            _isRenderMask = isRenderMask;
        }

        public List<MiplParameter> GetEffectParameters(uint idLayer, uint idEffect)
        {
            return ProcessorWrapper.GetEffectParameters(idLayer, idEffect);
        }

        public void SetEffectParameter(uint idLayer, uint idEffect, string nameParameter, float value)
        {
            ProcessorWrapper.SetParameterValue(idLayer, idEffect, nameParameter, value);
        }

        public void SetParameterOptionalData(uint idLayer, uint idEffect, string nameParameter, object optionalData)
        {
            ProcessorWrapper.SetParameterOptionalData(idLayer, idEffect, nameParameter, optionalData);
        }

        public void AddAdjustmentLayer(uint idLayer)
        {
            ProcessorWrapper.AddAdjustmentLayer(idLayer);
        }

        public void AddAdjustmentLayer(uint idLayer, uint insertAfterId)
        {
            ProcessorWrapper.AddAdjustmentLayer(idLayer, insertAfterId);
        }

        public void AddImageLayer(MiplImage miplImage, uint idLayer)
        {
            ProcessorWrapper.AddImageLayer(miplImage, idLayer);
        }

        public void SetImageAsOriginal(MiplImageData miplImageData)
        {
            ProcessorWrapper.SetImageAsOriginal(miplImageData);
        }

        public void AddImageLayer(MiplImage miplImage, uint idLayer, AddLayerParameters parameters)
        {
            ProcessorWrapper.AddImageLayer(miplImage, idLayer, parameters);
        }

        public void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation)
        {
            ProcessorWrapper.SetImageMappingMode(layerId, imageMappingMode, ignoreRotation);
        }

        public void AddFilterLayerFirstChild(uint idParentLayer, uint idLayer)
        {
            ProcessorWrapper.AddFilterLayerFirstChild(idParentLayer, idLayer);
        }

        public void AddFilterLayer(uint idParentLayer, uint idLayer)
        {
            ProcessorWrapper.AddFilterLayer(idParentLayer, idLayer);
        }

        public void RemoveLayer(uint idLayer)
        {
            ProcessorWrapper.RemoveLayer(idLayer);
        }

        public void RemoveAllAboveLayer(uint idLayer)
        {
            ProcessorWrapper.RemoveAllAboveLayer(idLayer);
        }

        public void RemoveFilter(uint idFilter)
        {
            ProcessorWrapper.RemoveFilter(idFilter);
        }

        public void MoveFilter(uint idFilter, uint idMovedOver)
        {
            ProcessorWrapper.MoveFilter(idFilter, idMovedOver);
        }

        public void MoveLayer(uint idLayer, uint idMovedOver)
        {
            ProcessorWrapper.MoveLayer(idLayer, idMovedOver);
        }

        public int GetLayerPosition(uint idLayer)
        {
            return ProcessorWrapper.GetLayerPosition(idLayer);
        }

        public void ResetFilterParameters(uint idFilter)
        {
            ProcessorWrapper.ResetParametersValues(idFilter);
        }

        public void AddEffect(MiplImage image, uint idLayer, uint idEffect, string nameEffect)
        {
            ProcessorWrapper.AddEffect(image, idLayer, idEffect, nameEffect);
        }
        
        /// <summary>
        /// A null adjustment clears the crop description. Otherwise the angle is narrowed to float
        /// and location and size are copied into a CropSettingWrapper.
        /// </summary>
        public void SetCropDescription(Interfaces.ICropAdjustment cropAdjustment)
        {
            if (cropAdjustment == null)
            {
                ProcessorWrapper.SetCropDescription(null);
                return;
            }

            var cropSetting = new CropSettingWrapper
                              {
                                  CropAngle = (float)cropAdjustment.CropAngle,
                                  CropLocation = cropAdjustment.CropLocation,
                                  CropSize = cropAdjustment.CropSize
                              };
            ProcessorWrapper.SetCropDescription(cropSetting);
        }

        /// <summary>
        /// Replaces the stored controller reference. The new controller's IdLayer is what
        /// GetUpdateRect, the mask methods and RenderGLMask compare against.
        /// </summary>
        public void CreateMiplBrushController(uint idLayer)
        {
            _brushController = ProcessorWrapper.CreateBrushController(idLayer);
        }

        public void CreateMiplBrushController(uint idLayer, BrushSettingWrapper settings)
        {
            _brushController = ProcessorWrapper.CreateBrushController(idLayer, settings);
        }

        /// <summary>
        /// Returns Rectangle.Empty without a controller. Render treats an empty rectangle on an
        /// UpdateRect render as nothing to draw.
        /// </summary>
        public Rectangle GetUpdateRect()
        {
            if (_brushController == null)
            {
                return Rectangle.Empty;
            }
            
            return ProcessorWrapper.GetUpdateRect(_brushController.IdLayer);
        }

        /// <summary>
        /// Brush setters and stroke calls below share one rule: with no controller they return
        /// silently instead of failing.
        /// </summary>
        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            if (_brushController == null)
            {
                return;
            }
            
            _brushController.SetBrushSetting(brushSetting);
        }

        public void SetMaskSetting(MaskSettingWrapper maskSetting)
        {
            if (_brushController == null)
            {
                return;
            }

            _brushController.SetMaskSetting(maskSetting);
        }

        /// <summary>
        /// Unlike its neighbours this has no null check, so a controller must have been created
        /// first.
        /// </summary>
        public void ForceDensityFeatherApplying()
        {
            _brushController.ForceDensityFeatherApplying();
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            if (_brushController == null)
            {
                return;   
            }
            
            _brushController.SetBrushMode(brushMode);
        }

        /// <summary>
        /// A stroke runs StartBrush, then Stroke per point, then FinishBrush or CancelBrush, all on
        /// the stored controller.
        /// </summary>
        public void StartBrush()
        {
            if (_brushController == null)
            {
                return;
            }

            _brushController.StartStroke();
        }

        public void FinishBrush()
        {
            if (_brushController == null)
            {
                return;
            }

            _brushController.FinishStroke();
        }

        public void CancelBrush()
        {
            if (_brushController == null)
            {
                return;
            }

            _brushController.CancelStroke();
        }

        public void Stroke(Point point)
        {
            if (_brushController == null)
            {
                return;
            }
            _brushController.Stroke(point);
        }

        /// <summary>
        /// Disposes and clears the controller. Later brush calls are no-ops until
        /// CreateMiplBrushController runs again.
        /// </summary>
        public void ResetBrush()
        {
            if (_brushController == null)
            {
                return;
            }
            
            _brushController.Dispose();
            _brushController = null;
        }

        /// <summary>
        /// Clear mask in the layout which id is specified.
        /// </summary>
        /// <param name="layerID"></param>
        public void ClearMask(uint layerID)
        {
            // Uses the stored controller when it is bound to layerID;
            // IsNeedCreateNewBrushController then also finishes any open stroke. For any other
            // layer, or with no controller, a temporary controller is created and disposed
            // afterwards, so _brushController is left untouched.
            var controller = _brushController;
            var needCreate = IsNeedCreateNewBrushController(layerID);
            if (needCreate)
            {
                controller = ProcessorWrapper.CreateBrushController(layerID);
            }

            controller.ClearMask();
            if (needCreate)
            {
                controller.Dispose();
            }
        }

        /// <summary>
        /// Fill mask in the layout which id is specified.
        /// </summary>
        /// <param name="layerID"></param>
        public void FillMask(uint layerID)
        {
            // Same reuse-or-temporary pattern as ClearMask. A fill on another layer never disturbs
            // the active brush layer.
            var controller = _brushController;
            var needCreate = IsNeedCreateNewBrushController(layerID);
            if (needCreate)
            {
                controller = ProcessorWrapper.CreateBrushController(layerID);
            }

            controller.FillMask();
            if (needCreate)
            {
                controller.Dispose();
            }
        }

        public void CreateMaskWithSize(uint layerID, float value)
        {
            ProcessorWrapper.CreateMaskWithSize(layerID, value);
        }

        /// <summary>
        /// Remove mask in the layout which id is specified.
        /// </summary>
        /// <param name="layerID"></param>
        public void RemoveMask(uint layerID)
        {
            ProcessorWrapper.RemoveMask(layerID);
        }

        /// <summary>
        /// Get compressed mask in the layout which id is specified.
        /// </summary>
        /// <param name="layerID"></param>
        /// <returns></returns>
        public List<byte> GetMask(uint layerID)
        {
            // The returned bytes are the compressed form that SetMask(uint, List<byte>) accepts.
            return ProcessorWrapper.GetMask(layerID);
        }

        /// <summary>
        /// Get mask size without a content.
        /// </summary>
        /// <param name="layerID"></param>
        /// <returns></returns>
        public MiplMaskEmptyParameters GetMaskEmptyParameters(uint layerID)
        {
            return ProcessorWrapper.GetMaskEmptyParameters(layerID);
        }
        
        /// <summary>
        /// When the live controller is on this layer, its brush settings are saved and the
        /// controller is disposed before the mask is replaced. A new controller with the same
        /// settings is then created. Controllers bound to other layers are left as they are.
        /// </summary>
        public void SetMask(uint layerID, List<byte> compressedMask)
        {
            var hasBrushController = false;
            BrushSettingWrapper brushSetting = null;
            if (_brushController != null && _brushController.IdLayer == layerID)
            {
                brushSetting = _brushController.GetBrushSetting();
                ResetBrush();
                hasBrushController = true;
            }

            ProcessorWrapper.SetMask(layerID, compressedMask);

            if (hasBrushController)
            {
                CreateMiplBrushController(layerID, brushSetting);
            }
        }

        /// <summary>
        /// Gradients are drawn through the controller; isPreview is passed through unchanged.
        /// Nothing happens with no controller.
        /// </summary>
        public void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview)
        {
            if (_brushController == null)
            {
                return;
            }            
            
            _brushController.ApplyLinearGradient(setting, isPreview);
        }

        public void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview)
        {
            if (_brushController == null)
            {
                return;
            }            
            
            _brushController.ApplyRadialGradient(setting, isPreview);
        }

        /// <summary>
        /// The null-conditional gives the same silent no-op as the guarded brush methods.
        /// </summary>
        public void SetBrushImageOrientation(ImageOrientationEnum imageOrientation)
        {
            _brushController?.SetBrushImageOrientation(imageOrientation);
        }

        /// <summary>
        /// Same reuse-or-temporary controller pattern as ClearMask and FillMask.
        /// </summary>
        public void InvertMask(uint layerID)
        {
            var controller = _brushController;
            var needCreate = IsNeedCreateNewBrushController(layerID);
            if (needCreate)
            {
                controller = ProcessorWrapper.CreateBrushController(layerID);
            }

            controller.InvertMask();
            if (needCreate)
            {
                controller.Dispose();
            }
        }

        /// <summary>
        /// Same save, reset and recreate sequence as SetMask, since pasting replaces the layer's
        /// mask. CopyMask only reads it and needs no such step.
        /// </summary>
        public void PasteMask(uint layerID)
        {
            var hasBrushController = false;
            BrushSettingWrapper brushSetting = null;
            if (_brushController != null && _brushController.IdLayer == layerID)
            {
                brushSetting = _brushController.GetBrushSetting();
                ResetBrush();
                hasBrushController = true;
            }

            ProcessorWrapper.PasteMask(layerID);

            if (hasBrushController)
            {
                CreateMiplBrushController(layerID, brushSetting);
            }
        }

        public void CopyMask(uint layerID)
        {
            ProcessorWrapper.CopyMask(layerID);
        }

        public bool IsLayerEnabled(uint idLayer)
        {
            return ProcessorWrapper.IsLayerEnabled(idLayer);
        }

        public bool IsLayerNeedBlend(uint idLayer)
        {
            return ProcessorWrapper.IsLayerNeedBlend(idLayer);
        }

        public void SetLayerEnabled(uint idLayer, bool enabled)
        {
            ProcessorWrapper.SetLayerEnabled(idLayer, enabled);
        }

        public uint GetLayerLevel(uint idLayer)
        {
            return ProcessorWrapper.GetLayerLevel(idLayer);
        }

        public float GetLayerOpacity(uint idLayer)
        {
            return ProcessorWrapper.GetLayerOpacity(idLayer);
        }

        public void SetBlendMode(uint layerID, BlendModeEnum blendMode)
        {
            ProcessorWrapper.SetBlendMode(layerID, blendMode);
        }

        public void SetImageOrientation(ImageOrientationEnum imageOrientationEnum)
        {
            ProcessorWrapper.SetImageOrientation(imageOrientationEnum);
        }
        
        public void ClearCache()
        {
            ProcessorWrapper.FullClear();
        }

        /// <summary>
        /// Only the background image gets the current flip/rotate transform; the foreground is
        /// returned as the wrapper produced it.
        /// </summary>
        public TransformImages PrepareTransform(uint layerID, ImageProcessorSettingsWrapper foregroundSettings, ImageProcessorSettingsWrapper backgroundSettings)
        {
            var transformImages = ProcessorWrapper.PrepareTransform(layerID, foregroundSettings, backgroundSettings);
            transformImages.Background = FlipRotateHelper.ApplyFlipRotateTransform(transformImages.Background, _flipRotateInfo);
            return transformImages;
        }
        
        /// <summary>
        /// FullClear runs right after the matrix is set, the same call ClearCache makes, so the
        /// next render starts from a fully cleared wrapper.
        /// </summary>
        public void SetTransformMatrix(uint layerID, AffineTransformWrapper transform)
        {
            ProcessorWrapper.SetTransformMatrix(layerID, transform);
            ProcessorWrapper.FullClear();
        }

        public System.Windows.Media.Matrix? GetTransformMatrix(uint layerID, bool matrixForDoc)
        {
            return ProcessorWrapper.GetTransformMatrix(layerID, matrixForDoc);
        }

        public void ShowMaskLayerInResult(uint layerID)
        {
            ProcessorWrapper.SetShowMaskLayer(layerID);
        }

        public void SetLayerOpacity(uint idLayer, float opacity)
        {
            ProcessorWrapper.SetLayerOpacity(idLayer, opacity);
        }

        public void SetFiltersAmount(uint idLayer, float amount)
        {
            ProcessorWrapper.SetFiltersAmount(idLayer, amount);
        }

        /// <summary>
        /// Null or empty mask data yields null. Otherwise each float value is scaled to a byte and
        /// written into the blue, green and red channels of a Bgr32 pixel. For example, 0.5 gives
        /// 127, because the cast truncates 127.5.
        /// </summary>
        public BitmapSource GetMaskThumbnail(uint idLayer)
        {
            var data = ProcessorWrapper.GetMaskThumbnailData(idLayer);
            if (data == null || !data.Any())
            {
                return null;
            }

            var maskThumbnailSize = ProcessorWrapper.GetMaskThumbnailSize(idLayer);
            // Buffer is 4 bytes per pixel of the thumbnail size; the fourth byte of each pixel
            // stays 0, and Bgr32 does not use it.
            var bytes = new byte[maskThumbnailSize.Width * maskThumbnailSize.Height * 4];
            
            var floatData = new List<float>(data);
            for (int i = 0; i < floatData.Count; i++)
            {
                byte grayValue = (byte)(floatData[i] * 255);
                bytes[i * 4] = grayValue;
                bytes[i * 4 + 1] = grayValue;
                bytes[i * 4 + 2] = grayValue;
            }

            // Stride is width times 4, matching the 4-byte Bgr32 pixels filled above.
            var bitmap = BitmapSource.Create(maskThumbnailSize.Width, maskThumbnailSize.Height,
                                             96, 96, PixelFormats.Bgr32, null,
                                             bytes, maskThumbnailSize.Width * 4);
            bitmap = FlipRotateHelper.ApplyFlipRotateTransform(bitmap, _flipRotateInfo);
            // Freezing makes the WPF bitmap read-only so other threads can use it; it is skipped
            // when freezing isn't possible.
            if (bitmap.CanFreeze)
            {
                bitmap.Freeze();
            }

            return bitmap;
        }

        public MiplImage PrepareErase()
        {
            return ProcessorWrapper.PrepareErase();
        }
        
        /// <summary>
        /// The progress delegate is optional and passed straight to the wrapper's erase.
        /// </summary>
        public MiplImage Erase(uint operateOnLayerID, ImageInpaintProgressDelegate progress = null)
        {
            return ProcessorWrapper.Erase(operateOnLayerID, progress);
        }

        public MiplImage PrepareCloneAndStamp()
        {
            return ProcessorWrapper.PrepareCloneAndStamp();
        }

        public MiplImage PrepareCloneAndStamp(System.Drawing.Rectangle imageProcessingRect, System.Drawing.Size imageResultSize, bool applyCrop)
        {
            return ProcessorWrapper.PrepareCloneAndStamp(imageProcessingRect, imageResultSize, applyCrop);
        }

        public MiplMaskImage GetLuminosityMask()
        {
            return ProcessorWrapper.GetLuminosityMask();
        }

        /// <summary>
        /// Same save, reset and recreate handling as the compressed SetMask overload, for a
        /// MiplMaskImage source.
        /// </summary>
        public void SetMask(uint layerID, MiplMaskImage mask)
        {
            var hasBrushController = false;
            BrushSettingWrapper brushSetting = null;
            if (_brushController != null && _brushController.IdLayer == layerID)
            {
                brushSetting = _brushController.GetBrushSetting();
                ResetBrush();
                hasBrushController = true;
            }

            ProcessorWrapper.SetMask(layerID, mask);

            if (hasBrushController)
            {
                CreateMiplBrushController(layerID, brushSetting);
            }
        }

        /// <summary>
        /// Creates the helpers in the order the fields depend on: the histogram wrapper needs the
        /// settings, the queue needs this instance, and the low-resolution flag needs
        /// ProcessingType.
        /// </summary>
        private void Init()
        {
            _commonWrapper = new CommonWrapper();
            _histogramWrapper = new HistogramWrapper(_processingSettings.HistogramBackground);
            _queueProcessing = new RenderQueueProcessing(this);
            // Subscribed once here; OnQueueStopped records and reports the stop.
            _queueProcessing.QueueStopped += OnQueueStopped;
            ProcessorWrapper = new ProcessorWrapper {};
            _isLowResolution = false;
            if (ProcessingType == ProcessingTypeEnum.LowRes)
            {
                _isLowResolution = true;
            }
        }

        /// <summary>
        /// NoRender returns before any event is raised. After RenderStarted, an empty update
        /// rectangle or an abort also returns early, so RenderFinished is not raised for that
        /// start. Otherwise the current image is always produced; the original image, histograms
        /// and mask are added only when their flags or SetRenderMask ask for them.
        /// </summary>
        public virtual void Render(ulong operationID, RenderSetting renderSettings)
        {
            if(renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.NoRender))
            {
                return;
            }

            // Opens the abort window for this render and clears any abort left from a previous
            // one.
            _canAbortRendering = renderSettings.GetIsRenderAbortable();
            _isRenderAborted = false;

            using(new MiplScopeProfiler("MiplRender"))
            {
                RaiseRenderStarted(renderSettings);

                var renderResult = new RenderResult(operationID);
                renderResult.ProcessingType = ProcessingType;
                renderResult.ProcessingRender = renderSettings.ProcessingRender;

                var imageSettings = renderSettings.ImageProcessorSettings;
                // FinalRect must be computed before the check below, which reads it from the same
                // settings object.
                imageSettings.FinalRect = GetUpdateRect(renderSettings);
                if (!IsNeedRenderCheckUpdateRect(renderSettings))
                {
                    return;
                }

                RenderImage(imageSettings);
                if(_isRenderAborted)
                {
                    return;
                }

                // The image stage is done, so later steps can't be aborted and
                // GetCanAbortRendering turns false.
                _canAbortRendering = false;

                renderResult.ImageCurrent = GetRenderResultImage(imageSettings.ProcessingROI, imageSettings.FinalRect, renderSettings.ImageResultSize);

                using(new MiplScopeProfiler("RenderOriginalImage"))
                {
                    if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.NeedRenderOriginal))
                    {
                        renderResult.ImageOriginal = RenderOriginalImage(imageSettings.ProcessingROI, imageSettings.ProcessingSize);
                    }
                }

                using(new MiplScopeProfiler("RenderHistogram"))
                {
                    if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.NeedRenderHistogram))
                    {
                        // RenderHistograms reads the wrapper's last result, so it must follow
                        // RenderImage.
                        renderResult.HistogramImages = RenderHistograms();
                    }
                }

                if(_isRenderMask)
                {
                    using(new MiplScopeProfiler("RenderMask"))
                    {
                        // The RenderMask flag is cleared on the result only; renderSettings keeps
                        // its own flags.
                        renderResult.ProcessingRender &= ~ProcessingRenderEnum.RenderMask; // Clear flag for mask rendering
                        renderResult.ImageCurrent.GLImageMask = RenderGLMask(imageSettings.ProcessingROI, imageSettings.FinalRect);
                        renderResult.ImageCurrent.IsMaskRender = true;
                    }
                }

                // Only the first Main render builds bitmaps eagerly; clearing the flag limits it
                // to once per instance.
                if(ProcessingType == ProcessingTypeEnum.Main && _firstRenderFitToScreen)
                {
                    using(new MiplScopeProfiler("RenderBitmapSourceForFitToScreen"))
                    {
                        renderResult.ImageCurrent?.CreateBitmap();
                        renderResult.ImageOriginal?.CreateBitmap();
                        _firstRenderFitToScreen = false;
                    }
                }

                using(new MiplScopeProfiler("RaiseRenderFinished"))
                {
                    RaiseRenderFinished(renderResult);
                }
            }
        }

        /// <summary>
        /// With the UpdateRect flag, an empty controller rectangle returns Empty at once. The raw
        /// rectangle is returned when there is no controller or when the flags are anything other
        /// than UpdateRect alone. For example, UpdateRect combined with NeedRenderHistogram gives
        /// the unmapped controller rectangle, and without UpdateRect the result is Empty. Only with
        /// UpdateRect alone and a live controller is the rectangle mapped through ProcessingROI and
        /// ProcessingSize.
        /// </summary>
        private Rectangle GetUpdateRect(RenderSetting renderSettings)
        {
            Rectangle updateRect = Rectangle.Empty;
            if(renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.UpdateRect))
            {
                updateRect = GetUpdateRect();
                if (updateRect == Rectangle.Empty)
                {
                    return updateRect;
                }
            }

            return _brushController == null || renderSettings.ProcessingRender != ProcessingRenderEnum.UpdateRect ?
                updateRect :
                 ProcessorWrapper.GetUpdatedRect(_brushController.IdLayer,
                                                updateRect,
                                                renderSettings.ImageProcessorSettings.ProcessingROI,
                                                renderSettings.ImageProcessorSettings.ProcessingSize);
        }

        /// <summary>
        /// Returns false only for an UpdateRect render whose computed FinalRect is empty; every
        /// other case renders.
        /// </summary>
        private bool IsNeedRenderCheckUpdateRect(RenderSetting renderSettings)
        {
            if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.UpdateRect) &&
                renderSettings.ImageProcessorSettings.FinalRect == Rectangle.Empty)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Add operations from list to rendering queue
        /// </summary>
        /// <param name="operations"></param>
        public void EnqueueOperations(IEnumerable<ProcessingOperation> operations)
        {
            _queueProcessing.Enqueue(operations);
        }

        internal void SetMiplImageProcessor(MiplImageProcessor processor)
        {
            ProcessorWrapper.SetMiplImageProcessor(processor);
        }

        /// <summary>
        /// Add operation to rendering queue
        /// </summary>
        /// <param name="operation"></param>
        public void EnqueueOperation(ProcessingOperation operation)
        {
            _queueProcessing.Enqueue(operation);
        }

        /// <summary>
        /// Returns true when there is no controller or it is bound to another layer. When it can be
        /// reused, it finishes the open stroke first as a side effect, so the mask operation sees
        /// committed strokes.
        /// </summary>
        private bool IsNeedCreateNewBrushController(uint layerID)
        {
            if (_brushController == null)
            {
                return true;
            }

            if (_brushController.IdLayer != layerID)
            {
                return true;
            }
            _brushController.FinishStroke();
            return false;
        }

        protected void RaiseRenderStarted(Interfaces.IRenderSetting setting)
        {
            RenderStarted?.Invoke(setting);
        }

        protected void RaiseRenderFinished(Interfaces.IRenderResult result)
        {
            RenderFinished?.Invoke(result);
        }

        private HistogramImages RenderHistograms()
        {
            return _histogramWrapper.GenerateHistograms(ProcessorWrapper.GetLastResultMiplImage());
        }

        private void RenderImage(ImageProcessorSettingsWrapper imageProcessorSettings)
        {
            ProcessorWrapper.StartProcessing(imageProcessorSettings);
        }

        /// <summary>
        /// Profiler begin and end calls are nested pairs, so each ProfileBegin needs a matching
        /// ProfileEnd. The image carries the GL result at resultSize plus the last result data from
        /// the same render.
        /// </summary>
        private ImageVary GetRenderResultImage(Rectangle imageProcessingRect, Rectangle imageUpdateRect, Size resultSize)
        {
            MiplProfiler.ProfileBegin("RenderResultGLImage");
            var imageVary = new ImageVary(imageProcessingRect, imageUpdateRect, _flipRotateInfo, _isLowResolution);

            MiplProfiler.ProfileBegin("GetResultGLImage");
            var glImage = ProcessorWrapper.GetResultGLImage(resultSize);
            MiplProfiler.ProfileEnd();

            imageVary.GLImage = glImage;
            imageVary.ResultSize = resultSize;

            MiplProfiler.ProfileBegin("GetLastResultMiplImageData");
            imageVary.MiplImage = ProcessorWrapper.GetLastResultMiplImageData();
            MiplProfiler.ProfileEnd();

            MiplProfiler.ProfileEnd();
            return imageVary;
        }

        /// <summary>
        /// The original image is built with an empty update rectangle, so it covers the whole
        /// processing rectangle.
        /// </summary>
        private ImageVary RenderOriginalImage(Rectangle imageRect, Size imageSize)
        {
            var imageVary = new ImageVary(imageRect, Rectangle.Empty, _flipRotateInfo, _isLowResolution);
            using(new MiplScopeProfiler("GetOriginalGLImage"))
            {
               imageVary.GLImage = ProcessorWrapper.GetOriginalGLImage(imageRect, imageSize);
            }

            using(new MiplScopeProfiler("GetOriginalMiplImageData"))
            {
                imageVary.MiplImage = ProcessorWrapper.GetOriginalMiplImageData();
            }

            return imageVary;
        }

        /// <summary>
        /// Returns null when no mask layer is set, or when a live controller is on a different
        /// layer. With no controller the mask is rendered; imageRect is not used.
        /// </summary>
        private MiplGLImageMask RenderGLMask(Rectangle imageRect, Rectangle finalRect)
        {
            if (_idRenderMaskLayout == 0)
            {
                return null;
            }

            if (_brushController != null && _brushController.IdLayer != _idRenderMaskLayout)
            {
                return null;
            }

            return ProcessorWrapper.GetGLMask(_idRenderMaskLayout, finalRect);
        }

        public void SetShowColdPixels(bool show)
        {
            ProcessorWrapper.SetShowColdPixels(show);
        }

        public void SetShowHotPixels(bool show)
        {
            ProcessorWrapper.SetShowHotPixels(show);
        }

        /// <summary>
        /// Disposes this instance after writing, so it cannot be used for further rendering.
        /// </summary>
        public void ExportImage(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings)
        {
            var image = ProcessorWrapper.GetExportImage(imageProcessorSettings);
            _commonWrapper.WriteImageToFile(image, parameters);
            ProcessorWrapper.FullClear();
            Dispose();
        }

        /// <summary>
        /// Every layer but the first is hidden, then layers are shown one at a time and the image
        /// is exported after each step. For layers A, B, C the images are A, A+B and A+B+C. Null
        /// exports are skipped, so there may be fewer images than layers. Each layer then gets its
        /// own Opacity back before writing, and the instance is disposed.
        /// </summary>
        public void ExportImage(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings, List<Interfaces.ILayer> layers)
        {
            var miplImages = new List<MiplImage>();

            foreach (Interfaces.ILayer layer in layers.Skip(1))
            {
                SetLayerOpacity(layer.ID, 0f);
            }

            foreach (Interfaces.ILayer layer in layers)
            {
                SetLayerOpacity(layer.ID, 1f);
                var image = ProcessorWrapper.GetExportImage(imageProcessorSettings);

                if (image != null)
                {
                    miplImages.Add(image);
                }
            }

            foreach (Interfaces.ILayer layer in layers)
            {
                SetLayerOpacity(layer.ID, (float)layer.Opacity);
            }

            _commonWrapper.WriteImageToFile(miplImages, parameters);
            ProcessorWrapper.FullClear();
            Dispose();
        }

        /// <summary>
        /// Builds full-image export settings from the origin at the given size: crop applied,
        /// cache, preview quality and lens-correction preview off. Unlike ExportImage, the instance
        /// is not disposed.
        /// </summary>
        public MiplImage GetCurrentImage(Size size)
        {
            var imageSettings = new ImageProcessorSettingsWrapper
            {
                ProcessingROI = new Rectangle(System.Drawing.Point.Empty, size),
                ProcessingSize = size,
                FinalRect = Rectangle.Empty,
                IsApplyCrop = true,
                IsExportMode = true,
                IsLensCorrectionPreview = false,
                IsPreviewQuality = false,
                IsUseCache = false
            };

            return ProcessorWrapper.GetExportImage(imageSettings);
        }

        /// <summary>
        /// Ignored after Dispose, when ProcessorWrapper no longer exists.
        /// </summary>
        public void SetMiplImageProcessorUpdateCallback(System.Action action)
        {
            if (!_disposed)
            {
                ProcessorWrapper.SetUpdateCallback(action);
            }
        }

        public bool GetCanAbortRendering()
        {
            return _canAbortRendering;
        }

        /// <summary>
        /// The flag is set before the wrapper is told to abort, so Render sees it when RenderImage
        /// returns and drops the result.
        /// </summary>
        public void AbortProcessing()
        {
            _isRenderAborted = true;
            ProcessorWrapper.AbortProcessing();
        }

        /// <summary>
        /// Dispose MiplImageProcessor etc.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Stop rendering queue
        /// </summary>
        public void StopProcessing()
        {
            AbortProcessing();
            _queueProcessing.StopProcessing();
        }

        private void OnQueueStopped()
        {
            IsProcessingStopped = true;
            ProcessingStopped?.Invoke();
        }

        /// <summary>
        /// Dispose unmanaged and, if disposing is true, managed resources.
        /// </summary>
        /// <param name="disposing">Dispose all resources</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second call returns at once, so Dispose can be called more than once, including
            // after ExportImage has already disposed.
            if (_disposed)
            {
                return;
            }

            // The queue is stopped before ProcessorWrapper is disposed and set to null below.
            _queueProcessing.StopProcessing();

            if (_brushController != null)
            {
                _brushController.Dispose();
            }
            
            _processingSettings = null;
            _queueProcessing = null;
            // Dropping the handlers means no RenderStarted or RenderFinished callbacks reach
            // subscribers after disposal.
            RenderStarted = null;
            RenderFinished = null;

            ProcessorWrapper.Dispose();
            ProcessorWrapper = null;

            _commonWrapper = null;
            _histogramWrapper = null;

            _disposed = true;
        }
    }
}
