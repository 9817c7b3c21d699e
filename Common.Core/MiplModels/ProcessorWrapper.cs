/*
 * Wraps one MiplImageProcessor and forwards layer, mask, effect, transform, crop, brush and
 * rendering calls to it, mostly one to one, so callers work through a single disposable object.
 * The layer-adding methods build the layer or effect object here before handing it to the
 * processor: image layers, adjustment layers, filter sub-layers, and effects made by a factory
 * from their name. Methods that return WPF bitmaps freeze them when they can, and
 * GetTransformMatrix turns the processor's affine transform into a WPF Matrix. StartProcessing and
 * RemoveAllAboveLayer swallow any exception. Dispose detaches the update callback, aborts
 * processing and drops the processor; SetMiplProcessor and the two copy methods throw
 * ObjectDisposedException after that.
 */
using CyraTo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Common.Core.MiplModels
{
    public class ProcessorWrapper : IDisposable
    {
        /// <summary>
        /// The processor that every forwarding call uses; SetMiplProcessor or SetMiplImageProcessor
        /// replace it, and Dispose sets it to null.
        /// </summary>
        private MiplImageProcessor _processor;
        /// <summary>
        /// Set once by Dispose(bool); it makes repeated disposal a no-op and drives the
        /// ObjectDisposedException checks.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Creates a fresh processor for this wrapper to use.
        /// </summary>
        public ProcessorWrapper()
        {
            _processor = new MiplImageProcessor();
        }

        /// <summary>
        /// Uses the given processor reference as is, so disposing the wrapper clears that
        /// processor's update callback and aborts its processing.
        /// </summary>
        public ProcessorWrapper(MiplImageProcessor processor)
        {
            this._processor = processor;
        }

        /// <summary>
        /// Swaps in another processor and throws ObjectDisposedException once disposed. The
        /// previous processor is not aborted or detached here.
        /// </summary>
        public void SetMiplProcessor(MiplImageProcessor processor)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            _processor = processor;
        }

        public void AddImageLayer(MiplImage image, uint id)
        {
            // Wraps the image in a layer with the caller's id, which later calls such as SetMask,
            // SetLayerOpacity or RemoveLayer use to address it.
            MiplImageLayer imageLayer = new MiplImageLayer(image, id);
            _processor.AddLayer(imageLayer);
        }

        public void SetImageAsOriginal(MiplImageData imageData)
        {
            _processor.SetImageAsOriginal(imageData);
        }

        public void AddImageLayer(MiplImage image, uint id, Size fullImageSize)
        {
            MiplImageLayer imageLayer = new MiplImageLayer(image, id);
            _processor.AddLayer(imageLayer);
        }

        /// <summary>
        /// After Dispose this throws instead of calling into the processor reference, which Dispose
        /// has set to null.
        /// </summary>
        public MiplImageProcessor GetCopyImageProcessor()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            return _processor.GetCopyProcessor();
        }

        /// <summary>
        /// Passes the caller's list of effect names on to the processor's preview copy; it is
        /// guarded against use after Dispose in the same way.
        /// </summary>
        public MiplImageProcessor GetCopyProcessorForPreview(List<string> noRenderEffectsNames)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            return _processor.GetCopyProcessorForPreview(noRenderEffectsNames);
        }

        /// <summary>
        /// Assigns the processor like SetMiplProcessor, but without the disposed check.
        /// </summary>
        public void SetMiplImageProcessor(MiplImageProcessor processor)
        {
            _processor = processor;
        }

        /// <summary>
        /// Adds an adjustment layer with the given id; the overload below also passes insertAfterId
        /// so the processor places it after that layer.
        /// </summary>
        public void AddAdjustmentLayer(uint idLayer)
        {
            MiplAdjustmentLayer adjustmentLayer = new MiplAdjustmentLayer(idLayer);
            _processor.AddLayer(adjustmentLayer);
        }

        public void AddAdjustmentLayer(uint idLayer, uint insertAfterId)
        {
            MiplAdjustmentLayer adjustmentLayer = new MiplAdjustmentLayer(idLayer);
            _processor.AddLayer(adjustmentLayer, insertAfterId);
        }

        /// <summary>
        /// The AddLayerParameters object goes to the processor unchanged, along with the new image
        /// layer.
        /// </summary>
        public void AddImageLayer(MiplImage image, uint idLayer, AddLayerParameters parameters)
        {
            MiplImageLayer imageLayer = new MiplImageLayer(image, idLayer);
            _processor.AddLayer(imageLayer, parameters);
        }

        /// <summary>
        /// Nests a new adjustment layer under idParentLayer as a sub-layer;
        /// AddFilterLayerFirstChild does the same but puts it at the first position.
        /// </summary>
        public void AddFilterLayer(uint idParentLayer, uint idLayer)
        {
            MiplAdjustmentLayer adjustmentLayer = new MiplAdjustmentLayer(idLayer);
            _processor.AddSubLayer(idParentLayer, adjustmentLayer);
        }

        public void AddFilterLayerFirstChild(uint idParentLayer, uint idLayer)
        {
            MiplAdjustmentLayer adjustmentLayer = new MiplAdjustmentLayer(idLayer);
            _processor.AddSubLayerFirstPosition(idParentLayer, adjustmentLayer);
        }

        /// <summary>
        /// Builds the effect with a new MiplEffectFactory from its name, id and image, then
        /// attaches it to layer idLayer.
        /// </summary>
        public void AddEffect(MiplImage image, uint idLayer, uint idEffect, string nameEffect)
        {
            MiplEffect effect = new MiplEffectFactory().makeEffectWithID(nameEffect, idEffect, image);
            _processor.AddEffect(idLayer, effect);
        }

        /// <summary>
        /// Returns the mask in compressed byte form; SetMask(uint, List&lt;byte&gt;) takes the same
        /// form back.
        /// </summary>
        public List<byte> GetMask(uint idLayer)
        {
            return _processor.GetMaskCompressed(idLayer);
        }

        public MiplMaskEmptyParameters GetMaskEmptyParameters(uint idLayer)
        {
            return _processor.GetMaskEmptyParameters(idLayer);
        }

        public void SetMask(uint idLayer, List<byte> compressedMask)
        {
            _processor.SetMask(idLayer, compressedMask);
        }

        public void CopyMask(uint idLayer)
        {
            _processor.CopyMask(idLayer);
        }

        public void RemoveMask(uint idLayer)
        {
            _processor.RemoveMask(idLayer);
        }

        public void CreateMaskWithSize(uint idLayer, float value)
        {
            _processor.CreateMaskWithSize(idLayer, value);
        }

        public void PasteMask(uint idLayer)
        {
            _processor.PasteMask(idLayer);
        }

        public bool IsLayerEnabled(uint idLayer)
        {
            return _processor.IsLayerEnabled(idLayer);
        }

        public bool IsLayerNeedBlend(uint idLayer)
        {
            return _processor.IsLayerNeedBlend(idLayer);
        }

        public void SetLayerEnabled(uint idLayer, bool enabled)
        {
            _processor.SetLayerEnabled(idLayer, enabled);
        }

        public uint GetLayerLevel(uint idLayer)
        {
            return _processor.GetLayerLevel(idLayer);
        }

        public float GetLayerOpacity(uint idLayer)
        {
            return _processor.GetLayerOpacity(idLayer);
        }

        public void SetBlendMode(uint idLayer, BlendModeEnum blendMode)
        {
            _processor.SetBlendMode(idLayer, blendMode);
        }

        public void SetImageOrientation(ImageOrientationEnum imageOrientationEnum)
        {
            _processor.SetImageOrientation(imageOrientationEnum);
        }

        /// <summary>
        /// Gets the foreground and background images for transforming a layer and freezes each one
        /// that can be frozen, which makes it read-only so WPF lets other threads use it. A null
        /// result or a null image is passed through unchanged.
        /// </summary>
        public TransformImages PrepareTransform(uint layerID, ImageProcessorSettingsWrapper foregroundSettings, ImageProcessorSettingsWrapper backgroundSettings)
        {
            TransformImages transformImages = _processor.PrepareTransform(layerID, foregroundSettings, backgroundSettings);
            if (transformImages != null)
            {
                if (transformImages.Foreground != null && transformImages.Foreground.CanFreeze)
                {
                    transformImages.Foreground.Freeze();
                }

                if (transformImages.Background != null && transformImages.Background.CanFreeze)
                {
                    transformImages.Background.Freeze();
                }
            }

            return transformImages;
        }

        public void SetTransformMatrix(uint layerID, AffineTransformWrapper transform)
        {
            _processor.SetLayerTransform(layerID, transform);
        }

        /// <summary>
        /// Copies M11, M12, M21, M22 and the two offsets field by field into a WPF Matrix, and
        /// returns null when the processor gives no transform. For example, M11 = 2, M22 = 2 and
        /// OffsetX = 10 give a matrix that doubles the size and shifts 10 to the right.
        /// </summary>
        public Matrix? GetTransformMatrix(uint layerID, bool matrixForDoc)
        {
            AffineTransformWrapper transform = _processor.GetLayerTransform(layerID, matrixForDoc);
            if (transform == null)
            {
                return null;
            }

            Matrix matrix = new Matrix(transform.M11, transform.M12, transform.M21, transform.M22, transform.OffsetX, transform.OffsetY);
            return matrix;
        }

        public void SetShowMaskLayer(uint idLayer)
        {
            _processor.SetShowMaskLayer(idLayer);
        }

        public void SetLayerOpacity(uint idLayer, float opacity)
        {
            _processor.SetLayerOpacity(idLayer, opacity);
        }

        /// <summary>
        /// Forwards to the processor's SetEffectAmount for the layer.
        /// </summary>
        public void SetFiltersAmount(uint idLayer, float amount)
        {
            _processor.SetEffectAmount(idLayer, amount);
        }

        /// <summary>
        /// Both overloads hand the crop to the processor, either as angle, location and size or as
        /// one settings object.
        /// </summary>
        public void SetCropDescription(float cropAngle, Point cropLocation, Size cropSize)
        {
            _processor.SetCropDescription(cropAngle, cropLocation, cropSize);
        }

        public void SetCropDescription(CropSettingWrapper cropSetting)
        {
            _processor.SetCropDescription(cropSetting);
        }

        public MiplImage GetLastResultMiplImage()
        {
            return _processor.GetMiplImageLastResult();
        }

        /// <summary>
        /// Forwards to the processor's SetParametersDefault for the layer.
        /// </summary>
        public void ResetParametersValues(uint idLayer)
        {
            _processor.SetParametersDefault(idLayer);
        }

        public void MoveFilter(uint idFilter, uint idMovedOver)
        {
            _processor.MoveFilter(idFilter, idMovedOver);
        }

        public void MoveLayer(uint idLayer, uint idMovedOver)
        {
            _processor.MoveLayer(idLayer, idMovedOver);
        }

        public int GetLayerPosition(uint idLayer)
        {
            return _processor.GetLayerPosition(idLayer);
        }

        /// <summary>
        /// Runs processing inside a MiplScopeProfiler scope, so the profiler is disposed whether
        /// processing returns or throws. Any exception is then caught and discarded, so callers get
        /// no sign of failure.
        /// </summary>
        public void StartProcessing(ImageProcessorSettingsWrapper imageProcessorSettingsWrapper)
        {
            try
            {
                using (MiplScopeProfiler profiler = new MiplScopeProfiler($"CS_StartProcessing"))
                {
                    _processor.StartProcessing(imageProcessorSettingsWrapper);
                }
            }
            catch
            {
                // ignored
            }
        }
        public void RemoveLayer(uint id)
        {
            _processor.RemoveLayer(id);
        }

        public void RemoveFilter(uint id)
        {
            _processor.RemoveFilter(id);
        }

        /// <summary>
        /// Any exception from the processor is discarded, as in StartProcessing.
        /// </summary>
        public void RemoveAllAboveLayer(uint idLayer)
        {
            try
            {
                _processor.RemoveAllAboveLayer(idLayer);
            }
            catch
            {
                // ignored
            }
        }

        public List<MiplParameter> GetEffectParameters(uint idLayer, uint idEffect)
        {
            return _processor.GetEffectParameters(idLayer, idEffect);
        }

        public void SetParameterValue(uint idLayer, uint idEffect, string nameParameter, float value)
        {
            _processor.SetParameterValue(idLayer, idEffect, nameParameter, value);
        }

        public void SetParameterOptionalData(uint idLayer, uint idEffect, string nameParameter, object optionalData)
        {
            _processor.SetOptionalDataParameter(idLayer, idEffect, nameParameter, optionalData);
        }

        /// <summary>
        /// Forwards to the processor's GetMaskUpdateRect.
        /// </summary>
        public Rectangle GetUpdateRect(uint id)
        {
            return _processor.GetMaskUpdateRect(id);
        }

        /// <summary>
        /// Returns the rectangle unchanged, without asking the processor, when its size is empty,
        /// that is, when width and height are both zero. For example, (5, 5, 0, 0) comes back as
        /// is, while (5, 5, 10, 0) still goes to the processor.
        /// </summary>
        public Rectangle GetVisualUpdateRect(Rectangle rect, Size size)
        {
            if (rect.Size.IsEmpty)
            {
                return rect;
            }
            return _processor.GeVisualUpdateRect(rect, size);
        }

        /// <summary>
        /// Wraps the processor's brush controller for the layer together with the layer id; the
        /// overload below also hands brush settings to the wrapper.
        /// </summary>
        public BrushControllerWrapper CreateBrushController(uint idLayer)
        {
            MiplBrushController brushController = _processor.CreateMiplBrushController(idLayer);

            return new BrushControllerWrapper(brushController, idLayer);
        }

        public BrushControllerWrapper CreateBrushController(uint idLayer, BrushSettingWrapper settings)
        {
            MiplBrushController brushController = _processor.CreateMiplBrushController(idLayer);

            return new BrushControllerWrapper(brushController, settings, idLayer);
        }

        /// <summary>
        /// Wraps the processor's clone-and-stamp controller for the layer in the same way, keeping
        /// the layer id alongside it.
        /// </summary>
        public CloneAndStampControllerWrapper CreateCloneAndStampController(uint idLayer)
        {
            MiplCloneAndStampController brushController = _processor.CreateMiplCloneAndStampController(idLayer);

            return new CloneAndStampControllerWrapper(brushController, idLayer);
        }

        /// <summary>
        /// Freezes the result bitmap when it can, as PrepareTransform does, so other threads can
        /// read it.
        /// </summary>
        public BitmapSource GetResultImage(Size imageSize)
        {
            BitmapSource lastResult = _processor.GetLastResult(imageSize);
            if (lastResult.CanFreeze)
            {
                lastResult.Freeze();
            }

            return lastResult;
        }

        /// <summary>
        /// Gets the original image for the given rectangle and output size, then freezes it when it
        /// can, in the same way.
        /// </summary>
        public BitmapSource GetOriginalImage(Rectangle imageRect, Size imageSize)
        {
            BitmapSource originalImage = _processor.GetOriginalImage(imageRect, imageSize);
            if (originalImage.CanFreeze)
            {
                originalImage.Freeze();
            }

            return originalImage;
        }

        public MiplGLImageMask GetGLMask(uint idLayer, Rectangle finalRect)
        {
            return _processor.GetWorkingGLMask(idLayer, finalRect);
        }

        /// <summary>
        /// Returns the working mask for the given rectangle as rows of floats, unlike the overload
        /// above, which returns compressed bytes.
        /// </summary>
        public float[][] GetMask(uint idLayer, Rectangle finalRect)
        {
            return _processor.GetWorkingMask(idLayer, finalRect);
        }

        public IEnumerable<float> GetMaskThumbnailData(uint idLayer)
        {
            return _processor.GetMaskThumbnailData(idLayer);
        }

        public Size GetMaskThumbnailSize(uint idLayer)
        {
            return _processor.GetMaskThumbnailSize(idLayer);
        }

        public void SetShowColdPixels(bool show)
        {
            _processor.setShowColdPixels(show);
        }

        public void SetShowHotPixels(bool show)
        {
            _processor.setShowHotPixels(show);
        }

        public MiplImage PrepareErase()
        {
            return _processor.PrepareErase();
        }

        /// <summary>
        /// Hands the optional progress delegate to the processor; it defaults to null.
        /// </summary>
        public MiplImage Erase(uint operateOnLayerID, ImageInpaintProgressDelegate progress = null)
        {
            return _processor.Erase(operateOnLayerID, progress);
        }

        public MiplMaskImage GetLuminosityMask()
        {
            return _processor.GetLuminosityMask();
        }

        public void SetMask(uint operateOnLayerID, MiplMaskImage mask)
        {
            _processor.SetMask(operateOnLayerID, mask);
        }

        public MiplImage GetExportImage(ImageProcessorSettingsWrapper imageProcessorSettingsWrapper)
        {
            return _processor.GetExportImage(imageProcessorSettingsWrapper);
        }

        public MiplImage PrepareCloneAndStamp()
        {
            return _processor.PrepareCloneAndStamp();
        }

        public MiplImage PrepareCloneAndStamp(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop)
        {
            return _processor.PrepareCloneAndStamp(imageProcessingRect, imageResultSize, applyCrop);
        }

        public void FullClear()
        {
            _processor.fullClear();
        }

        public Rectangle GetUpdatedRect(uint idLayer, Rectangle imageRect, Rectangle finalRect, Size imageSize)
        {
            return _processor.GetUpdatedRect(idLayer, imageRect, finalRect, imageSize);
        }

        public void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation)
        {
            _processor.SetImageMappingMode(layerId, imageMappingMode, ignoreRotation);
        }

        /// <summary>
        /// Returns the GL result directly; unlike the BitmapSource results, nothing is frozen here.
        /// </summary>
        public MiplGLImage GetResultGLImage(Size imageSize)
        {
            MiplGLImage borrowedImage = _processor.GetLastGLResult(imageSize);

            return borrowedImage;
        }

        public MiplGLImage GetOriginalGLImage(Rectangle imageRect, Size imageSize)
        {
            MiplGLImage borrowedImage = _processor.GetOriginalGL(imageRect, imageSize);

            return borrowedImage;
        }

        public MiplImageData GetOriginalMiplImageData()
        {
            return _processor.GetOriginalMiplImageData();
        }

        public MiplImageData GetLastResultMiplImageData()
        {
            return _processor.GetLastResultMiplImageData();
        }

        /// <summary>
        /// The action is handed to the processor; Dispose later replaces it with null.
        /// </summary>
        public void SetUpdateCallback(Action action)
        {
            _processor.SetUpdateCallback(action);
        }

        public void AbortProcessing()
        {
            _processor.AbortProcessing();
        }

        /// <summary>
        /// Later calls return at once. The update callback is detached before AbortProcessing runs,
        /// and then the processor reference is dropped; the processor itself is not disposed here.
        /// The disposing flag does not change these steps.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _processor.SetUpdateCallback(null);
            AbortProcessing();
            _processor = null;

            _disposed = true;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Runs the cleanup, then tells the garbage collector that no finalizer needs to run
            // for this object.
            Dispose(true);

            GC.SuppressFinalize(this);
        }
    }
}
