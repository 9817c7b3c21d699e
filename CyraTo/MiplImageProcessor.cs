using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace CyraTo
{
	/// <summary>
	/// The engine's processor: a tree of layers addressed by id (image and adjustment layers at
	/// the top level, adjustment layers as sublayers), each effect inside an adjustment layer.
	/// StartProcessing renders the layers into the last result.
	/// </summary>
	public class MiplImageProcessor : IDisposable
	{
		/// <summary>
		/// The side of the square a mask thumbnail fits into.
		/// </summary>
		private const int MaskThumbnailSide = 128;

		private readonly List<LayerWrapper> _layers = new List<LayerWrapper>();

		private readonly Dictionary<uint, AffineTransformWrapper> _transforms = new Dictionary<uint, AffineTransformWrapper>();

		/// <summary>
		/// The processor's own pointer to the last brush created for each layer, for the update
		/// rectangles of its strokes.
		/// </summary>
		private readonly Dictionary<uint, IntPtr> _brushes = new Dictionary<uint, IntPtr>();

		private ImageOrientationEnum _imageOrientation;

		private CropSettingWrapper _cropSetting = new CropSettingWrapper();

		private MiplImageData _original;

		private MiplImageData _lastResult;

		private MiplImageData _lastOriginalResult;

		private List<byte> _copiedMask;

		private Action _updateCallback;

		private bool _showColdPixels;

		private bool _showHotPixels;

		private uint _showMaskLayerId;

		// -----------------------------------------------------------------
		// Layers

		public void AddLayer(MiplImageLayer layer)
		{
			_layers.Add(NewWrapper(layer, 0));
		}

		public void AddLayer(MiplAdjustmentLayer layer)
		{
			_layers.Add(NewWrapper(layer, 0));
		}

		/// <summary>
		/// Inserts the layer above the top-level layer insertAfterId; at the top when there is no
		/// such layer.
		/// </summary>
		public void AddLayer(MiplAdjustmentLayer layer, uint insertAfterId)
		{
			_layers.Insert(InsertPosition(insertAfterId), NewWrapper(layer, 0));
		}

		public unsafe void AddLayer(MiplImageLayer layer, AddLayerParameters parameters)
		{
			_layers.Insert(InsertPosition(parameters.LayerAfterId), NewWrapper(layer, 0));
			MiplNative.SetLayerMapping(layer.GetNativeLayer(), (int)parameters.ImageMappingMode);
		}

		public void AddSubLayer(uint idParentLayer, MiplAdjustmentLayer layer)
		{
			LayerWrapper parent = Find(idParentLayer);
			if (parent != null)
			{
				parent.Child.Add(NewWrapper(layer, (int)parent.Layer.GetLevel() + 1));
			}
		}

		public void AddSubLayerFirstPosition(uint idParentLayer, MiplAdjustmentLayer layer)
		{
			LayerWrapper parent = Find(idParentLayer);
			if (parent != null)
			{
				parent.Child.Insert(0, NewWrapper(layer, (int)parent.Layer.GetLevel() + 1));
			}
		}

		public void AddEffect(uint idLayer, MiplEffect effect)
		{
			MiplAdjustmentLayer layer = FindLayer(idLayer) as MiplAdjustmentLayer;
			if (layer != null && effect != null)
			{
				layer.AddEffect(effect);
			}
		}

		public void RemoveLayer(uint idLayer)
		{
			Remove(_layers, idLayer);
		}

		public void RemoveFilter(uint idFilter)
		{
			Remove(_layers, idFilter);
		}

		/// <summary>
		/// Removes the top-level layers above the layer.
		/// </summary>
		public void RemoveAllAboveLayer(uint idLayer)
		{
			int index = _layers.FindIndex(wrapper => wrapper.Layer.GetId() == idLayer);
			while (index >= 0 && _layers.Count > index + 1)
			{
				DisposeWrapper(_layers[_layers.Count - 1]);
				_layers.RemoveAt(_layers.Count - 1);
			}
		}

		/// <summary>
		/// Moves the layer to the place of the top-level layer idMovedOver.
		/// </summary>
		public void MoveLayer(uint idLayer, uint idMovedOver)
		{
			Move(_layers, idLayer, idMovedOver);
		}

		/// <summary>
		/// Moves the sublayer to the place of its sibling idMovedOver.
		/// </summary>
		public void MoveFilter(uint idFilter, uint idMovedOver)
		{
			List<LayerWrapper> siblings = FindSiblings(_layers, idFilter);
			if (siblings != null)
			{
				Move(siblings, idFilter, idMovedOver);
			}
		}

		/// <summary>
		/// The index of the layer among its siblings; -1 when there is no such layer.
		/// </summary>
		public int GetLayerPosition(uint idLayer)
		{
			List<LayerWrapper> siblings = FindSiblings(_layers, idLayer);
			return siblings == null ? -1 : siblings.FindIndex(wrapper => wrapper.Layer.GetId() == idLayer);
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool IsLayerEnabled(uint idLayer)
		{
			IMiplBaseLayer layer = FindLayer(idLayer);
			return layer != null && layer.IsEnabled();
		}

		public void SetLayerEnabled(uint idLayer, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool enabled)
		{
			FindLayer(idLayer)?.SetEnabled(enabled);
		}

		/// <summary>
		/// Whether the layer changes the image below it by more than replacing it: it is partly
		/// transparent, has a mask, or blends otherwise than normally.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool IsLayerNeedBlend(uint idLayer)
		{
			IMiplBaseLayer layer = FindLayer(idLayer);
			if (layer == null || !layer.IsEnabled())
			{
				return false;
			}
			BlendModeEnum blendMode = layer.GetBlendMode();
			return layer.GetOpacity() < 1f || HasMask(layer) || (blendMode != BlendModeEnum.Normal && blendMode != BlendModeEnum.BMNormal);
		}

		public uint GetLayerLevel(uint idLayer)
		{
			IMiplBaseLayer layer = FindLayer(idLayer);
			return layer == null ? 0u : layer.GetLevel();
		}

		public float GetLayerOpacity(uint idLayer)
		{
			IMiplBaseLayer layer = FindLayer(idLayer);
			return layer == null ? 0f : layer.GetOpacity();
		}

		public void SetLayerOpacity(uint idLayer, float opacity)
		{
			FindLayer(idLayer)?.SetOpacity(opacity);
		}

		public void SetEffectAmount(uint idLayer, float amount)
		{
			FindLayer(idLayer)?.SetEffectAmount(amount);
		}

		public void SetBlendMode(uint idLayer, BlendModeEnum blendMode)
		{
			FindLayer(idLayer)?.SetBlendMode(blendMode);
		}

		public unsafe void SetImageMappingMode(uint idLayer, ImageMappingModes imageMappingMode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool ignoreRotation)
		{
			IMiplBaseLayer layer = FindLayer(idLayer);
			if (layer != null)
			{
				MiplNative.SetLayerMapping(GetNativeLayer(layer), (int)imageMappingMode);
			}
		}

		/// <summary>
		/// Keeps the layer's transform for GetLayerTransform; the stand-in engine renders layers
		/// untransformed.
		/// </summary>
		public void SetLayerTransform(uint idLayer, AffineTransformWrapper transform)
		{
			_transforms[idLayer] = transform;
		}

		/// <summary>
		/// The transform set for the layer, or null when none was set.
		/// </summary>
		public AffineTransformWrapper GetLayerTransform(uint idLayer, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool matrixForDoc)
		{
			AffineTransformWrapper transform;
			return _transforms.TryGetValue(idLayer, out transform) ? transform : null;
		}

		/// <summary>
		/// The layer alone as the foreground and the layers below it as the background, each
		/// rendered with its settings.
		/// </summary>
		public unsafe TransformImages PrepareTransform(uint idLayer, ImageProcessorSettingsWrapper foregroundSettings, ImageProcessorSettingsWrapper backgroundSettings)
		{
			int index = _layers.FindIndex(wrapper => wrapper.Layer.GetId() == idLayer);
			if (index < 0)
			{
				return null;
			}
			TransformImages images = new TransformImages();
			using (MiplImage foreground = Render(_layers.GetRange(index, 1), foregroundSettings))
			{
				images.Foreground = foreground?.GetImage();
			}
			using (MiplImage background = Render(_layers.GetRange(0, index), backgroundSettings))
			{
				images.Background = background?.GetImage();
			}
			return images;
		}

		// -----------------------------------------------------------------
		// Effects

		public List<MiplParameter> GetEffectParameters(uint idLayer, uint idEffect)
		{
			MiplAdjustmentLayer layer = FindLayer(idLayer) as MiplAdjustmentLayer;
			return layer?.GetEffectParameters(idEffect);
		}

		public void SetParameterValue(uint idLayer, uint idEffect, string nameParameter, float value)
		{
			(FindLayer(idLayer) as MiplAdjustmentLayer)?.SetParameterValue(idEffect, nameParameter, value);
		}

		public void SetOptionalDataParameter(uint idLayer, uint idEffect, string nameParameter, object optionalData)
		{
			(FindLayer(idLayer) as MiplAdjustmentLayer)?.SetOptionalDataParameter(idEffect, nameParameter, optionalData);
		}

		public void SetParametersDefault(uint idLayer)
		{
			(FindLayer(idLayer) as MiplAdjustmentLayer)?.SetParametersDefault();
		}

		// -----------------------------------------------------------------
		// Masks

		/// <summary>
		/// The layer's mask packed for storing; null when the layer has no mask.
		/// </summary>
		public unsafe List<byte> GetMaskCompressed(uint idLayer)
		{
			global::mipl.MaskImage* mask = GetMask(idLayer);
			if (mask == null)
			{
				return null;
			}
			try
			{
				return MiplNative.CompressMask((global::mipl.MaskImageData*)mask);
			}
			finally
			{
				MiplNative.ReleaseObject(mask);
			}
		}

		/// <summary>
		/// Describes the layer's mask when it has none or it is empty; null when the mask has
		/// painted pixels or there is no such layer.
		/// </summary>
		public unsafe MiplMaskEmptyParameters GetMaskEmptyParameters(uint idLayer)
		{
			IMiplBaseLayer layer = FindLayer(idLayer);
			if (layer == null)
			{
				return null;
			}
			global::mipl.MaskImage* mask = GetMask(idLayer);
			if (mask == null)
			{
				return new MiplMaskEmptyParameters();
			}
			try
			{
				bool empty = MiplNative.CountZeroMaskPixels(mask) == MiplNative.GetMaskPixelCount((global::mipl.MaskImageData*)mask);
				return empty ? new MiplMaskEmptyParameters() : null;
			}
			finally
			{
				MiplNative.ReleaseObject(mask);
			}
		}

		/// <summary>
		/// Sets the layer's mask from GetMaskCompressed's bytes; null or no bytes remove it.
		/// </summary>
		public unsafe void SetMask(uint idLayer, List<byte> compressedMask)
		{
			IMiplBaseLayer layer = FindLayer(idLayer);
			if (layer == null)
			{
				return;
			}
			if (compressedMask == null || compressedMask.Count == 0)
			{
				layer.RemoveMask();
				return;
			}
			SetNativeMask(layer, MiplNative.DecompressMask(compressedMask));
		}

		/// <summary>
		/// The layer takes a copy of the mask.
		/// </summary>
		public unsafe void SetMask(uint idLayer, MiplMaskImage mask)
		{
			IMiplBaseLayer layer = FindLayer(idLayer);
			if (layer != null && mask != null)
			{
				SetNativeMask(layer, MiplNative.CopyMask((global::mipl.MaskImageData*)mask.GetNativeMask()));
			}
		}

		public void CopyMask(uint idLayer)
		{
			_copiedMask = GetMaskCompressed(idLayer);
		}

		/// <summary>
		/// Gives the layer the mask CopyMask took; a copied absence of a mask removes the layer's.
		/// </summary>
		public void PasteMask(uint idLayer)
		{
			SetMask(idLayer, _copiedMask);
		}

		public void RemoveMask(uint idLayer)
		{
			FindLayer(idLayer)?.RemoveMask();
		}

		/// <summary>
		/// Gives the layer a mask of the image's size filled with the value.
		/// </summary>
		public unsafe void CreateMaskWithSize(uint idLayer, float value)
		{
			IMiplBaseLayer layer = FindLayer(idLayer);
			if (layer != null)
			{
				Size size = GetDocumentSize();
				SetNativeMask(layer, MiplNative.CreateMask(size.Width, size.Height, value));
			}
		}

		/// <summary>
		/// The part of the layer's mask that the last strokes of its brush changed.
		/// </summary>
		public unsafe Rectangle GetMaskUpdateRect(uint idLayer)
		{
			IntPtr brush;
			if (!_brushes.TryGetValue(idLayer, out brush))
			{
				return Rectangle.Empty;
			}
			return MiplNative.GetBrushUpdateRect((global::mipl.BaseBrushController*)brush);
		}

		/// <summary>
		/// The part finalRect of the layer's mask scaled to finalRect's size, for GL; null when
		/// the layer has no mask.
		/// </summary>
		public unsafe MiplGLImageMask GetWorkingGLMask(uint idLayer, Rectangle finalRect)
		{
			global::mipl.MaskImage* mask = GetMask(idLayer);
			if (mask == null)
			{
				return null;
			}
			try
			{
				return new MiplGLImageMask(new MaskDataHandle((global::mipl.MaskImageData*)MiplNative.SampleMask((global::mipl.MaskImageData*)mask, finalRect, finalRect.Width, finalRect.Height)));
			}
			finally
			{
				MiplNative.ReleaseObject(mask);
			}
		}

		/// <summary>
		/// The rows of the part finalRect of the layer's mask; null when the layer has no mask.
		/// </summary>
		public unsafe float[][] GetWorkingMask(uint idLayer, Rectangle finalRect)
		{
			global::mipl.MaskImage* mask = GetMask(idLayer);
			if (mask == null)
			{
				return null;
			}
			try
			{
				return ReadMaskRows((global::mipl.MaskImageData*)MiplNative.SampleMask((global::mipl.MaskImageData*)mask, finalRect, finalRect.Width, finalRect.Height));
			}
			finally
			{
				MiplNative.ReleaseObject(mask);
			}
		}

		/// <summary>
		/// The layer's mask scaled into a square of MaskThumbnailSide, row by row; empty when the
		/// layer has no mask.
		/// </summary>
		public unsafe IEnumerable<float> GetMaskThumbnailData(uint idLayer)
		{
			List<float> values = new List<float>();
			global::mipl.MaskImage* mask = GetMask(idLayer);
			if (mask == null)
			{
				return values;
			}
			try
			{
				Size size = GetMaskThumbnailSize(idLayer);
				float[][] rows = ReadMaskRows((global::mipl.MaskImageData*)MiplNative.SampleMask((global::mipl.MaskImageData*)mask, Rectangle.Empty, size.Width, size.Height));
				foreach (float[] row in rows)
				{
					values.AddRange(row);
				}
				return values;
			}
			finally
			{
				MiplNative.ReleaseObject(mask);
			}
		}

		/// <summary>
		/// The size of GetMaskThumbnailData: the mask's aspect in a square of MaskThumbnailSide;
		/// empty when the layer has no mask.
		/// </summary>
		public unsafe Size GetMaskThumbnailSize(uint idLayer)
		{
			global::mipl.MaskImage* mask = GetMask(idLayer);
			if (mask == null)
			{
				return Size.Empty;
			}
			try
			{
				int width = MiplNative.GetMaskWidth((global::mipl.MaskImageData*)mask);
				int height = MiplNative.GetMaskHeight((global::mipl.MaskImageData*)mask);
				double scale = Math.Min(1.0, (double)MaskThumbnailSide / Math.Max(Math.Max(width, height), 1));
				return new Size(Math.Max(1, (int)Math.Round(width * scale)), Math.Max(1, (int)Math.Round(height * scale)));
			}
			finally
			{
				MiplNative.ReleaseObject(mask);
			}
		}

		/// <summary>
		/// A mask of the luminance of the rendered image at full size.
		/// </summary>
		public unsafe MiplMaskImage GetLuminosityMask()
		{
			using (MiplImage image = Render(_layers, new ImageProcessorSettingsWrapper()))
			{
				if (image == null)
				{
					return null;
				}
				return new MiplMaskImage(new MaskImageHandle(MiplNative.CreateLuminosityMask(image.GetNativeData())));
			}
		}

		/// <summary>
		/// Remembers the layer whose mask the view shows.
		/// </summary>
		public void SetShowMaskLayer(uint idLayer)
		{
			_showMaskLayerId = idLayer;
		}

		// -----------------------------------------------------------------
		// Brushes

		/// <summary>
		/// A brush that paints into the layer's mask.
		/// </summary>
		public unsafe MiplBrushController CreateMiplBrushController(uint idLayer)
		{
			IMiplBaseLayer layer = FindLayer(idLayer);
			if (layer == null)
			{
				return null;
			}
			global::mipl.BaseBrushController* controller = MiplNative.CreateBrushController(GetNativeLayer(layer), null, GetDocumentSize());
			ForgetBrush(idLayer);
			_brushes[idLayer] = (IntPtr)MiplNative.ShareObject(controller);
			return new MiplBrushController(new BrushControllerHandle((global::mipl.BrushController*)controller), new BrushSettingHandle(MiplNative.GetBrushSetting(controller)));
		}

		/// <summary>
		/// A clone stamp that paints into a copy of the layer's image (for an adjustment layer, of
		/// the rendered image).
		/// </summary>
		public unsafe MiplCloneAndStampController CreateMiplCloneAndStampController(uint idLayer)
		{
			IMiplBaseLayer layer = FindLayer(idLayer);
			if (layer == null)
			{
				return null;
			}
			using (MiplImage working = PrepareCloneAndStamp())
			{
				if (working == null)
				{
					return null;
				}
				global::mipl.Image* copy = MiplNative.CopyImage(working.GetNativeData());
				global::mipl.BaseBrushController* controller = MiplNative.CreateBrushController(GetNativeLayer(layer), (global::mipl.ImageData*)copy, GetDocumentSize());
				MiplNative.ReleaseObject(copy);
				return new MiplCloneAndStampController(new CloneControllerHandle((global::mipl.CloneAndStampController*)controller), new BrushSettingHandle(MiplNative.GetBrushSetting(controller)), _imageOrientation);
			}
		}

		// -----------------------------------------------------------------
		// Rendering

		public void SetImageOrientation(ImageOrientationEnum imageOrientation)
		{
			_imageOrientation = imageOrientation;
		}

		public void SetCropDescription(float cropAngle, Point cropLocation, Size cropSize)
		{
			_cropSetting = new CropSettingWrapper { CropAngle = cropAngle, CropLocation = cropLocation, CropSize = cropSize };
		}

		public void SetCropDescription(CropSettingWrapper cropSetting)
		{
			_cropSetting = cropSetting ?? new CropSettingWrapper();
		}

		/// <summary>
		/// The image that GetOriginalImage shows; without one, the bottom image layer's.
		/// </summary>
		public void SetImageAsOriginal(MiplImageData imageData)
		{
			_original?.Dispose();
			_original = Share(imageData);
		}

		/// <summary>
		/// A wrapper of the processor's own for the same image data.
		/// </summary>
		private static unsafe MiplImageData Share(MiplImageData imageData)
		{
			return imageData == null ? null : new MiplImageData(new ImageDataHandle((global::mipl.ImageData*)MiplNative.ShareObject(imageData.GetNativeData())));
		}

		public void setShowColdPixels([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool show)
		{
			_showColdPixels = show;
		}

		public void setShowHotPixels([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool show)
		{
			_showHotPixels = show;
		}

		/// <summary>
		/// Renders the layers into the last result (see Render).
		/// </summary>
		public unsafe void StartProcessing(ImageProcessorSettingsWrapper settings)
		{
			using (MiplImage result = Render(_layers, settings))
			{
				MiplImageData previous = _lastResult;
				_lastResult = result?.GetImageData();
				previous?.Dispose();
			}
		}

		/// <summary>
		/// The engine renders synchronously, so there is never a render in progress to stop.
		/// </summary>
		public void AbortProcessing()
		{
		}

		/// <summary>
		/// Called when the engine has loaded more of an image; the stand-in engine loads whole
		/// images at once, so it never calls it.
		/// </summary>
		public void SetUpdateCallback(Action action)
		{
			_updateCallback = action;
		}

		public BitmapSource GetLastResult(Size imageSize)
		{
			return _lastResult?.GetImage(imageSize);
		}

		public unsafe MiplImage GetMiplImageLastResult()
		{
			if (_lastResult == null)
			{
				return null;
			}
			return new MiplImage(new ImageHandle((global::mipl.Image*)MiplNative.ShareObject(_lastResult.GetNativeData())));
		}

		public unsafe MiplImageData GetLastResultMiplImageData()
		{
			if (_lastResult == null)
			{
				return null;
			}
			return new MiplImageData(new ImageDataHandle((global::mipl.ImageData*)MiplNative.ShareObject(_lastResult.GetNativeData())));
		}

		/// <summary>
		/// The last result scaled to the size, for GL.
		/// </summary>
		public unsafe MiplGLImage GetLastGLResult(Size imageSize)
		{
			if (_lastResult == null)
			{
				return null;
			}
			return MiplCloneAndStampController.ToGLImage(new MiplImage(new ImageHandle(MiplNative.SampleImage(_lastResult.GetNativeData(), Rectangle.Empty, imageSize.Width, imageSize.Height))));
		}

		/// <summary>
		/// The part imageRect of the original image, turned by the orientation, scaled to the size.
		/// </summary>
		public BitmapSource GetOriginalImage(Rectangle imageRect, Size imageSize)
		{
			using (MiplImage original = RenderOriginal(imageRect, imageSize))
			{
				return original?.GetImage();
			}
		}

		/// <summary>
		/// The part imageRect of the original, as GetOriginalImage, kept as the last original
		/// result that GetOriginalMiplImageData gives.
		/// </summary>
		public MiplGLImage GetOriginalGL(Rectangle imageRect, Size imageSize)
		{
			MiplImage original = RenderOriginal(imageRect, imageSize);
			MiplImageData previous = _lastOriginalResult;
			_lastOriginalResult = original?.GetImageData();
			previous?.Dispose();
			return original == null ? null : MiplCloneAndStampController.ToGLImage(original);
		}

		/// <summary>
		/// The last original result (GetOriginalGL); before one, the whole original.
		/// </summary>
		public unsafe MiplImageData GetOriginalMiplImageData()
		{
			if (_lastOriginalResult != null)
			{
				return Share(_lastOriginalResult);
			}
			global::mipl.ImageData* original = GetOriginalData();
			return original == null ? null : new MiplImageData(new ImageDataHandle(original));
		}

		/// <summary>
		/// The image to export: all layers, cut to the crop when the settings apply it, the part
		/// ProcessingROI scaled to ProcessingSize (the export's width and height).
		/// </summary>
		public MiplImage GetExportImage(ImageProcessorSettingsWrapper settings)
		{
			return Render(_layers, settings);
		}

		/// <summary>
		/// The image erasing works on: all layers rendered at full size.
		/// </summary>
		public MiplImage PrepareErase()
		{
			return Render(_layers, new ImageProcessorSettingsWrapper());
		}

		/// <summary>
		/// The engine has no inpainting, so erasing gives the image as it is.
		/// </summary>
		public MiplImage Erase(uint operateOnLayerID, ImageInpaintProgressDelegate progress)
		{
			MiplImage image = PrepareErase();
			if (progress != null)
			{
				progress(1.0);
			}
			return image;
		}

		public MiplImage PrepareCloneAndStamp()
		{
			return Render(_layers, new ImageProcessorSettingsWrapper());
		}

		public MiplImage PrepareCloneAndStamp(Rectangle imageProcessingRect, Size imageResultSize, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool applyCrop)
		{
			ImageProcessorSettingsWrapper settings = new ImageProcessorSettingsWrapper();
			settings.ProcessingROI = imageProcessingRect;
			settings.ProcessingSize = imageResultSize;
			settings.IsApplyCrop = applyCrop;
			return Render(_layers, settings);
		}

		/// <summary>
		/// Maps a rectangle of the image to the view of the size, turned by the orientation.
		/// </summary>
		public Rectangle GeVisualUpdateRect(Rectangle rect, Size size)
		{
			Size documentSize = MiplFlipRotateHelper.GetFlipRotateSize(GetDocumentSize(), _imageOrientation);
			Rectangle visual = MiplFlipRotateHelper.GeVisualUpdateRect(rect, documentSize, _imageOrientation);
			return Scale(visual, documentSize, new Rectangle(Point.Empty, documentSize), size);
		}

		/// <summary>
		/// The part of finalRect (the view of imageRect at imageSize) that the layer's last brush
		/// strokes changed.
		/// </summary>
		public Rectangle GetUpdatedRect(uint idLayer, Rectangle imageRect, Rectangle finalRect, Size imageSize)
		{
			Rectangle update = GetMaskUpdateRect(idLayer);
			if (update.IsEmpty)
			{
				return Rectangle.Empty;
			}
			Rectangle scaled = Scale(update, GetDocumentSize(), imageRect.IsEmpty ? new Rectangle(Point.Empty, GetDocumentSize()) : imageRect, imageSize);
			scaled.Intersect(new Rectangle(Point.Empty, finalRect.IsEmpty ? imageSize : finalRect.Size));
			return scaled;
		}

		/// <summary>
		/// A processor of its own with copies of the layers, effects and masks.
		/// </summary>
		public MiplImageProcessor GetCopyProcessor()
		{
			MiplImageProcessor copy = new MiplImageProcessor();
			foreach (LayerWrapper wrapper in _layers)
			{
				copy._layers.Add(CopyWrapper(wrapper));
			}
			foreach (KeyValuePair<uint, AffineTransformWrapper> transform in _transforms)
			{
				copy._transforms.Add(transform.Key, transform.Value);
			}
			copy._imageOrientation = _imageOrientation;
			copy._cropSetting = _cropSetting;
			copy._original = Share(_original);
			copy._showColdPixels = _showColdPixels;
			copy._showHotPixels = _showHotPixels;
			copy._showMaskLayerId = _showMaskLayerId;
			return copy;
		}

		/// <summary>
		/// The stand-in engine renders no effect, so leaving the named effects out of a preview
		/// renders the same as the full copy.
		/// </summary>
		public MiplImageProcessor GetCopyProcessorForPreview(List<string> noRenderEffectsNames)
		{
			return GetCopyProcessor();
		}

		/// <summary>
		/// Drops the cached results, so that the next render is made anew; layers, transforms,
		/// brushes and the original stay.
		/// </summary>
		public void fullClear()
		{
			_lastResult?.Dispose();
			_lastResult = null;
			_lastOriginalResult?.Dispose();
			_lastOriginalResult = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				_lastResult?.Dispose();
				_lastResult = null;
				_lastOriginalResult?.Dispose();
				_lastOriginalResult = null;
				foreach (uint idLayer in new List<uint>(_brushes.Keys))
				{
					ForgetBrush(idLayer);
				}
			}
		}

		// -----------------------------------------------------------------
		// Helpers

		/// <summary>
		/// Renders the layers (MiplNative.RenderLayers): cut to the crop when the settings apply it,
		/// turned by the orientation, the part ProcessingROI scaled to ProcessingSize (empty
		/// values: all of it at its own size), and turned back unless it is an export. Null when
		/// there is no image layer.
		/// </summary>
		private unsafe MiplImage Render(List<LayerWrapper> layers, ImageProcessorSettingsWrapper settings)
		{
			settings = settings ?? new ImageProcessorSettingsWrapper();
			List<IntPtr> pointers = new List<IntPtr>();
			foreach (LayerWrapper wrapper in layers)
			{
				pointers.Add((IntPtr)GetNativeLayer(wrapper.Layer));
			}
			Rectangle crop = Rectangle.Empty;
			if (settings.IsApplyCrop && _cropSetting != null)
			{
				crop = new Rectangle(_cropSetting.CropLocation, _cropSetting.CropSize);
			}
			global::mipl.Image* result = MiplNative.RenderLayers(pointers, (int)_imageOrientation, crop, settings.ProcessingROI, settings.ProcessingSize, settings.IsExportMode);
			return result == null ? null : new MiplImage(new ImageHandle(result));
		}

		private unsafe void ForgetBrush(uint idLayer)
		{
			IntPtr brush;
			if (_brushes.TryGetValue(idLayer, out brush))
			{
				MiplNative.ReleaseObject((void*)brush);
				_brushes.Remove(idLayer);
			}
		}

		private unsafe MiplImage RenderOriginal(Rectangle imageRect, Size imageSize)
		{
			global::mipl.ImageData* original = GetOriginalData();
			if (original == null)
			{
				return null;
			}
			MiplImage image = new MiplImage(new ImageHandle((global::mipl.Image*)original));
			MiplImageLayer layer = new MiplImageLayer(image, 0u);
			try
			{
				ImageProcessorSettingsWrapper settings = new ImageProcessorSettingsWrapper();
				settings.ProcessingROI = imageRect;
				settings.ProcessingSize = imageSize;
				return Render(new List<LayerWrapper> { new LayerWrapper { Layer = layer, Child = new List<LayerWrapper>() } }, settings);
			}
			finally
			{
				layer.Dispose();
				image.Dispose();
			}
		}

		/// <summary>
		/// A pointer of the caller's own to the image set as the original; without one, to the
		/// bottom image layer's image. Null when there is neither.
		/// </summary>
		private unsafe global::mipl.ImageData* GetOriginalData()
		{
			if (_original != null)
			{
				return (global::mipl.ImageData*)MiplNative.ShareObject(_original.GetNativeData());
			}
			foreach (LayerWrapper wrapper in _layers)
			{
				MiplImageLayer imageLayer = wrapper.Layer as MiplImageLayer;
				if (imageLayer != null)
				{
					return (global::mipl.ImageData*)MiplNative.GetLayerImage(imageLayer.GetNativeLayer());
				}
			}
			return null;
		}

		/// <summary>
		/// The size of the bottom image layer's image; empty without one.
		/// </summary>
		private unsafe Size GetDocumentSize()
		{
			foreach (LayerWrapper wrapper in _layers)
			{
				MiplImageLayer imageLayer = wrapper.Layer as MiplImageLayer;
				if (imageLayer != null)
				{
					global::mipl.Image* image = MiplNative.GetLayerImage(imageLayer.GetNativeLayer());
					if (image != null)
					{
						try
						{
							return new Size(MiplNative.GetImageWidth((global::mipl.ImageData*)image), MiplNative.GetImageHeight((global::mipl.ImageData*)image));
						}
						finally
						{
							MiplNative.ReleaseObject(image);
						}
					}
				}
			}
			return Size.Empty;
		}

		/// <summary>
		/// Maps a rectangle inside source (of an image of imageSize) into a view of source scaled
		/// to size.
		/// </summary>
		private static Rectangle Scale(Rectangle rect, Size imageSize, Rectangle source, Size size)
		{
			if (source.Width <= 0 || source.Height <= 0 || size.Width <= 0 || size.Height <= 0)
			{
				return rect;
			}
			double sx = (double)size.Width / source.Width;
			double sy = (double)size.Height / source.Height;
			return Rectangle.FromLTRB((int)Math.Floor((rect.Left - source.X) * sx), (int)Math.Floor((rect.Top - source.Y) * sy), (int)Math.Ceiling((rect.Right - source.X) * sx), (int)Math.Ceiling((rect.Bottom - source.Y) * sy));
		}

		private static unsafe float[][] ReadMaskRows(global::mipl.MaskImageData* mask)
		{
			try
			{
				int width = MiplNative.GetMaskWidth(mask);
				int height = MiplNative.GetMaskHeight(mask);
				float* values = MiplNative.GetFloatBuffer(mask);
				float[][] rows = new float[height][];
				for (int y = 0; y < height; y++)
				{
					rows[y] = new float[width];
					for (int x = 0; x < width; x++)
					{
						rows[y][x] = values[(long)y * width + x];
					}
				}
				return rows;
			}
			finally
			{
				MiplNative.ReleaseObject(mask);
			}
		}

		private unsafe bool HasMask(IMiplBaseLayer layer)
		{
			global::mipl.MaskImage* mask = MiplNative.GetLayerMask(GetNativeLayer(layer));
			MiplNative.ReleaseObject(mask);
			return mask != null;
		}

		private unsafe global::mipl.MaskImage* GetMask(uint idLayer)
		{
			IMiplBaseLayer layer = FindLayer(idLayer);
			return layer == null ? null : MiplNative.GetLayerMask(GetNativeLayer(layer));
		}

		/// <summary>
		/// Gives the layer the mask and releases the pointer to it.
		/// </summary>
		private static unsafe void SetNativeMask(IMiplBaseLayer layer, global::mipl.MaskImage* mask)
		{
			MiplNative.SetLayerMask(GetNativeLayer(layer), mask);
			MiplNative.ReleaseObject(mask);
		}

		private static unsafe global::mipl.BaseLayer* GetNativeLayer(IMiplBaseLayer layer)
		{
			MiplImageLayer imageLayer = layer as MiplImageLayer;
			if (imageLayer != null)
			{
				return imageLayer.GetNativeLayer();
			}
			return ((MiplAdjustmentLayer)layer).GetNativeLayer();
		}

		private static unsafe LayerWrapper NewWrapper(IMiplBaseLayer layer, int level)
		{
			MiplNative.SetLayerLevel(GetNativeLayer(layer), level);
			return new LayerWrapper { Layer = layer, Child = new List<LayerWrapper>() };
		}

		private static LayerWrapper CopyWrapper(LayerWrapper wrapper)
		{
			MiplImageLayer imageLayer = wrapper.Layer as MiplImageLayer;
			IMiplBaseLayer layer = imageLayer != null ? (IMiplBaseLayer)imageLayer.Copy() : ((MiplAdjustmentLayer)wrapper.Layer).Copy();
			LayerWrapper copy = new LayerWrapper { Layer = layer, Child = new List<LayerWrapper>() };
			foreach (LayerWrapper child in wrapper.Child)
			{
				copy.Child.Add(CopyWrapper(child));
			}
			return copy;
		}

		private static void DisposeWrapper(LayerWrapper wrapper)
		{
			foreach (LayerWrapper child in wrapper.Child)
			{
				DisposeWrapper(child);
			}
			((IDisposable)wrapper.Layer).Dispose();
		}

		private int InsertPosition(uint insertAfterId)
		{
			int index = _layers.FindIndex(wrapper => wrapper.Layer.GetId() == insertAfterId);
			return index < 0 ? _layers.Count : index + 1;
		}

		private LayerWrapper Find(uint idLayer)
		{
			List<LayerWrapper> siblings = FindSiblings(_layers, idLayer);
			return siblings?.Find(wrapper => wrapper.Layer.GetId() == idLayer);
		}

		private IMiplBaseLayer FindLayer(uint idLayer)
		{
			return Find(idLayer)?.Layer;
		}

		/// <summary>
		/// The list that holds the layer, searched depth first; null when no list does.
		/// </summary>
		private static List<LayerWrapper> FindSiblings(List<LayerWrapper> layers, uint idLayer)
		{
			foreach (LayerWrapper wrapper in layers)
			{
				if (wrapper.Layer.GetId() == idLayer)
				{
					return layers;
				}
				List<LayerWrapper> found = FindSiblings(wrapper.Child, idLayer);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		private void Remove(List<LayerWrapper> layers, uint idLayer)
		{
			List<LayerWrapper> siblings = FindSiblings(layers, idLayer);
			if (siblings == null)
			{
				return;
			}
			int index = siblings.FindIndex(wrapper => wrapper.Layer.GetId() == idLayer);
			DisposeWrapper(siblings[index]);
			siblings.RemoveAt(index);
			ForgetBrush(idLayer);
		}

		private static void Move(List<LayerWrapper> siblings, uint idLayer, uint idMovedOver)
		{
			int from = siblings.FindIndex(wrapper => wrapper.Layer.GetId() == idLayer);
			int to = siblings.FindIndex(wrapper => wrapper.Layer.GetId() == idMovedOver);
			if (from < 0 || to < 0 || from == to)
			{
				return;
			}
			LayerWrapper moved = siblings[from];
			siblings.RemoveAt(from);
			siblings.Insert(to, moved);
		}
	}
}
