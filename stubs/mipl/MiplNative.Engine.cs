// Stand-in for the native image engine 'mipl': the native functions that MiplNative calls and that
// the native library defined. It applies no image effect. A mipl pointer is a GCHandle of a
// managed object of mipl.Engine (see NativeObjects); the names are those the wrapper calls, and
// each does what its callers need.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using mipl.Engine;

internal partial class MiplNative
{
	// ---------------------------------------------------------------------
	// Images (mipl::Image, mipl::BaseImage and the image data mipl::ImageData)

	internal static unsafe int GetImageWidth(mipl.ImageData* image)
	{
		return NativeObjects.Get<PixelImage>(image).Width;
	}

	internal static unsafe int GetImageHeight(mipl.ImageData* image)
	{
		return NativeObjects.Get<PixelImage>(image).Height;
	}

	/// <summary>
	/// Bytes of the RGB float pixels: 12 a pixel.
	/// </summary>
	internal static unsafe ulong GetImageBytesCount(mipl.ImageData* image)
	{
		PixelImage pixels = NativeObjects.Get<PixelImage>(image);
		return (ulong)pixels.Width * (ulong)pixels.Height * 12uL;
	}

	/// <summary>
	/// The pinned RGB float pixels, valid while the image lives.
	/// </summary>
	internal static unsafe float* GetImageColorVector(mipl.ImageData* image)
	{
		return NativeObjects.Get<PixelImage>(image).Data;
	}

	internal static unsafe mipl.ImageDataColorProfileType GetColorProfileKind(mipl.ImageData* image)
	{
		return NativeObjects.Get<PixelImage>(image).ColorProfile;
	}

	/// <summary>
	/// The stand-in reads a file whole, so a loaded image is always in the FULL state.
	/// </summary>
	internal static unsafe int GetImageLoadState(mipl.BaseImage* image)
	{
		return NativeObjects.Get<PixelImage>(image).LoadState;
	}

	/// <summary>
	/// Reads an image file; error takes a CyraTo.MiplReaderErrorCode value. Null on error.
	/// </summary>
	internal static unsafe mipl.Image* ReadImageFile(string fileName, out int error)
	{
		return (mipl.Image*)NativeObjects.Allocate(ImageFiles.Read(fileName, out error));
	}

	internal static Size ReadImageFileSize(string fileName)
	{
		return ImageFiles.ReadSize(fileName);
	}

	internal static int ReadImageFileColorDepth(string fileName)
	{
		return ImageFiles.ReadColorDepth(fileName);
	}

	/// <summary>
	/// A new image: the part roi of the image scaled to width x height (see PixelImage.Sample).
	/// </summary>
	internal static unsafe mipl.Image* SampleImage(mipl.ImageData* image, Rectangle roi, int width, int height)
	{
		return (mipl.Image*)NativeObjects.Allocate(NativeObjects.Get<PixelImage>(image).Sample(roi, width, height));
	}

	internal static unsafe mipl.Image* CopyImage(mipl.ImageData* image)
	{
		return (mipl.Image*)NativeObjects.Allocate(NativeObjects.Get<PixelImage>(image).Clone());
	}

	/// <summary>
	/// R, G, B bytes of each pixel of the image scaled to width x height.
	/// </summary>
	internal static unsafe byte[] GetImageRgb24(mipl.ImageData* image, int width, int height)
	{
		PixelImage pixels = NativeObjects.Get<PixelImage>(image);
		if (width != pixels.Width || height != pixels.Height)
		{
			pixels = pixels.Sample(Rectangle.Empty, width, height);
		}
		return pixels.ToRgb24();
	}

	internal static unsafe float GetImageDpi(mipl.ImageData* image)
	{
		return NativeObjects.Get<PixelImage>(image).DpiX;
	}

	internal static unsafe bool IsImageRaw(mipl.ImageData* image)
	{
		return NativeObjects.Get<PixelImage>(image).IsRaw;
	}

	internal static unsafe List<byte> CompressImage(mipl.ImageData* image)
	{
		return NativeObjects.Get<PixelImage>(image).Compress();
	}

	internal static unsafe mipl.Image* DecompressImage(List<byte> data)
	{
		return (mipl.Image*)NativeObjects.Allocate(PixelImage.Decompress(data));
	}

	/// <summary>
	/// Writes the image to the file in the format its extension names; false for a format the
	/// stand-in cannot write.
	/// </summary>
	internal static unsafe bool WriteImageFile(mipl.ImageData* image, string fileName, int quality)
	{
		return ImageFiles.Write(NativeObjects.Get<PixelImage>(image), fileName, quality);
	}

	/// <summary>
	/// The per-pixel mean of same-sized images; null when a size differs.
	/// </summary>
	internal static unsafe mipl.Image* MergeImages(List<IntPtr> images)
	{
		PixelImage first = NativeObjects.Get<PixelImage>((void*)images[0]);
		PixelImage merged = new PixelImage(first.Width, first.Height).CopyInfoFrom(first);
		foreach (IntPtr pointer in images)
		{
			PixelImage image = NativeObjects.Get<PixelImage>((void*)pointer);
			if (image.Width != first.Width || image.Height != first.Height)
			{
				return null;
			}
			for (int i = 0; i < merged.Values.Length; i++)
			{
				merged.Values[i] += image.Values[i] / images.Count;
			}
		}
		return (mipl.Image*)NativeObjects.Allocate(merged);
	}

	// ---------------------------------------------------------------------
	// Layers (mipl::BaseLayer)

	internal static unsafe mipl.BaseLayer* CreateLayer(uint id, mipl.ImageData* image)
	{
		LayerData layer = new LayerData();
		layer.Id = id;
		layer.Image = NativeObjects.Get<PixelImage>(image);
		return (mipl.BaseLayer*)NativeObjects.Allocate(layer);
	}

	/// <summary>
	/// A layer of its own with the same values and image, and a copy of the mask.
	/// </summary>
	internal static unsafe mipl.BaseLayer* CopyLayer(mipl.BaseLayer* layer)
	{
		LayerData source = NativeObjects.Get<LayerData>(layer);
		LayerData copy = new LayerData();
		copy.Id = source.Id;
		copy.Level = source.Level;
		copy.Mapping = source.Mapping;
		copy.Enabled = source.Enabled;
		copy.Opacity = source.Opacity;
		copy.EffectAmount = source.EffectAmount;
		copy.BlendMode = source.BlendMode;
		copy.Mask = source.Mask == null ? null : source.Mask.Clone();
		copy.Image = source.Image;
		return (mipl.BaseLayer*)NativeObjects.Allocate(copy);
	}

	/// <summary>
	/// Removes the layer's mask, so the whole layer shows.
	/// </summary>
	internal static unsafe void RemoveLayerMask(mipl.BaseLayer* layer)
	{
		NativeObjects.Get<LayerData>(layer).Mask = null;
	}

	/// <summary>
	/// Whether the layer is enabled.
	/// </summary>
	internal static unsafe bool IsLayerEnabled(mipl.BaseLayer* layer)
	{
		return NativeObjects.Get<LayerData>(layer).Enabled;
	}

	internal static unsafe void SetLayerEnabled(mipl.BaseLayer* layer, bool flag)
	{
		NativeObjects.Get<LayerData>(layer).Enabled = flag;
	}

	/// <summary>
	/// The layer's level: its depth below the processor's top level.
	/// </summary>
	internal static unsafe int GetLayerLevel(mipl.BaseLayer* layer)
	{
		return NativeObjects.Get<LayerData>(layer).Level;
	}

	internal static unsafe void SetLayerLevel(mipl.BaseLayer* layer, int level)
	{
		NativeObjects.Get<LayerData>(layer).Level = level;
	}

	internal static unsafe float GetLayerOpacity(mipl.BaseLayer* layer)
	{
		return NativeObjects.Get<LayerData>(layer).Opacity;
	}

	/// <summary>
	/// Sets the opacity.
	/// </summary>
	internal static unsafe void SetLayerOpacity(mipl.BaseLayer* layer, float opacity)
	{
		NativeObjects.Get<LayerData>(layer).Opacity = opacity;
	}

	/// <summary>
	/// The effect amount.
	/// </summary>
	internal static unsafe float GetLayerEffectAmount(mipl.BaseLayer* layer)
	{
		return NativeObjects.Get<LayerData>(layer).EffectAmount;
	}

	internal static unsafe void SetLayerEffectAmount(mipl.BaseLayer* layer, float amount)
	{
		NativeObjects.Get<LayerData>(layer).EffectAmount = amount;
	}

	internal static unsafe mipl.BlendModeType GetBlendMode(mipl.BaseLayer* layer)
	{
		return NativeObjects.Get<LayerData>(layer).BlendMode;
	}

	internal static unsafe void SetBlendMode(mipl.BaseLayer* layer, mipl.BlendModeType blendMode)
	{
		NativeObjects.Get<LayerData>(layer).BlendMode = blendMode;
	}

	internal static unsafe int GetLayerMapping(mipl.BaseLayer* layer)
	{
		return NativeObjects.Get<LayerData>(layer).Mapping;
	}

	internal static unsafe void SetLayerMapping(mipl.BaseLayer* layer, int mapping)
	{
		NativeObjects.Get<LayerData>(layer).Mapping = mapping;
	}

	/// <summary>
	/// The layer's mask (a new pointer to it), or null when it has none.
	/// </summary>
	internal static unsafe mipl.MaskImage* GetLayerMask(mipl.BaseLayer* layer)
	{
		return (mipl.MaskImage*)NativeObjects.Allocate(NativeObjects.Get<LayerData>(layer).Mask);
	}

	internal static unsafe void SetLayerMask(mipl.BaseLayer* layer, mipl.MaskImage* mask)
	{
		NativeObjects.Get<LayerData>(layer).Mask = NativeObjects.Get<MaskData>(mask);
	}

	/// <summary>
	/// The layer's image (a new pointer to it), or null for an adjustment layer.
	/// </summary>
	internal static unsafe mipl.Image* GetLayerImage(mipl.BaseLayer* layer)
	{
		return (mipl.Image*)NativeObjects.Allocate(NativeObjects.Get<LayerData>(layer).Image);
	}

	/// <summary>
	/// Blends the image layers, bottom first, over the size of the first one: each by its
	/// opacity, mask and blend mode; disabled layers and adjustment layers leave the result as it
	/// is (no image effect is applied). The result is cut to crop when it is not empty (crop is of
	/// the stored image, as CropImageModel turns it back), turned by the orientation, and then its
	/// part roi (of the turned image) is scaled to size (see PixelImage.Sample). Unless turned is
	/// asked (an export), the part is turned back, as the program turns what it shows (ImageVary,
	/// the GL view) itself.
	/// </summary>
	internal static unsafe mipl.Image* RenderLayers(List<IntPtr> layers, int orientation, Rectangle crop, Rectangle roi, Size size, bool turned)
	{
		PixelImage result = null;
		bool shared = true;
		foreach (IntPtr pointer in layers)
		{
			LayerData layer = NativeObjects.Get<LayerData>((void*)pointer);
			if (layer == null || layer.Image == null)
			{
				continue;
			}
			if (result == null)
			{
				result = layer.Image;
				if (layer.Mask == null && layer.Opacity >= 1f && layer.Enabled && layer.BlendMode != mipl.BlendModeType.BlendModeNone)
				{
					continue;
				}
				result = new PixelImage(layer.Image.Width, layer.Image.Height).CopyInfoFrom(layer.Image);
				shared = false;
			}
			if (!layer.Enabled || layer.BlendMode == mipl.BlendModeType.BlendModeNone)
			{
				continue;
			}
			if (shared)
			{
				result = result.Clone();
				shared = false;
			}
			Blend(result, layer);
		}
		if (result == null)
		{
			return null;
		}
		if (crop.Width > 0 && crop.Height > 0)
		{
			result = result.Sample(crop, crop.Width, crop.Height);
		}
		result = Orient(result, (CyraTo.ImageOrientationEnum)orientation);
		result = result.Sample(roi, size.Width, size.Height);
		return (mipl.Image*)NativeObjects.Allocate(turned ? result : Orient(result, (CyraTo.ImageOrientationEnum)orientation, true));
	}

	private static void Blend(PixelImage result, LayerData layer)
	{
		PixelImage image = layer.Image;
		bool unchanged = layer.Mapping == (int)CyraTo.ImageMappingModes.Unchanged;
		int offsetX = (result.Width - image.Width) / 2;
		int offsetY = (result.Height - image.Height) / 2;
		for (int y = 0; y < result.Height; y++)
		{
			for (int x = 0; x < result.Width; x++)
			{
				int sx;
				int sy;
				if (unchanged)
				{
					sx = x - offsetX;
					sy = y - offsetY;
					if (sx < 0 || sy < 0 || sx >= image.Width || sy >= image.Height)
					{
						continue;
					}
				}
				else
				{
					sx = Math.Min((int)((x + 0.5) * image.Width / result.Width), image.Width - 1);
					sy = Math.Min((int)((y + 0.5) * image.Height / result.Height), image.Height - 1);
				}
				float alpha = layer.Opacity;
				if (layer.Mask != null)
				{
					alpha *= layer.Mask.At((x + 0.5) / result.Width, (y + 0.5) / result.Height);
				}
				int d = (y * result.Width + x) * 3;
				int s = (sy * image.Width + sx) * 3;
				for (int c = 0; c < 3; c++)
				{
					float top = image.Values[s + c];
					if (layer.BlendMode == mipl.BlendModeType.SubtractSat)
					{
						top = Math.Max(result.Values[d + c] - top, 0f);
					}
					result.Values[d + c] += (top - result.Values[d + c]) * alpha;
				}
			}
		}
	}

	/// <summary>
	/// The image as it shows turned by the orientation (CyraTo.MiplFlipRotateHelper), or with
	/// back, a turned image as it was before.
	/// </summary>
	private static PixelImage Orient(PixelImage image, CyraTo.ImageOrientationEnum orientation, bool back = false)
	{
		if (orientation == CyraTo.ImageOrientationEnum.ROTATE_0)
		{
			return image;
		}
		Size size = CyraTo.MiplFlipRotateHelper.GetFlipRotateSize(new Size(image.Width, image.Height), orientation);
		PixelImage result = new PixelImage(size.Width, size.Height).CopyInfoFrom(image);
		PixelImage upright = back ? result : image;
		PixelImage shown = back ? image : result;
		Size last = new Size(upright.Width - 1, upright.Height - 1);
		for (int y = 0; y < upright.Height; y++)
		{
			for (int x = 0; x < upright.Width; x++)
			{
				Point p = CyraTo.MiplFlipRotateHelper.GetVisualPoint(new Point(x, y), last, orientation);
				int uprightIndex = (y * upright.Width + x) * 3;
				int shownIndex = (p.Y * shown.Width + p.X) * 3;
				if (back)
				{
					Array.Copy(shown.Values, shownIndex, upright.Values, uprightIndex, 3);
				}
				else
				{
					Array.Copy(upright.Values, uprightIndex, shown.Values, shownIndex, 3);
				}
			}
		}
		return result;
	}

	// ---------------------------------------------------------------------
	// Effects and parameters (mipl::Effect, mipl::Parameter)

	/// <summary>
	/// A new effect from the catalog, or null when the catalog does not know the name.
	/// </summary>
	internal static unsafe mipl.Effect* CreateEffect(string name)
	{
		return (mipl.Effect*)NativeObjects.Allocate(EffectCatalog.Create(name));
	}

	/// <summary>
	/// An effect of its own with the same parameter values and optional data.
	/// </summary>
	internal static unsafe mipl.Effect* CopyEffect(mipl.Effect* effect)
	{
		EffectData source = NativeObjects.Get<EffectData>(effect);
		EffectData copy = new EffectData();
		copy.Name = source.Name;
		foreach (ParameterData parameter in source.Parameters)
		{
			copy.Parameters.Add(parameter.Clone());
		}
		copy.OptionalData = new Dictionary<string, object>(source.OptionalData);
		return (mipl.Effect*)NativeObjects.Allocate(copy);
	}

	internal static unsafe int GetEffectParameterCount(mipl.Effect* effect)
	{
		return NativeObjects.Get<EffectData>(effect).Parameters.Count;
	}

	internal static unsafe mipl.Parameter* GetEffectParameter(mipl.Effect* effect, int index)
	{
		return (mipl.Parameter*)NativeObjects.Allocate(NativeObjects.Get<EffectData>(effect).Parameters[index]);
	}

	/// <summary>
	/// Sets the named parameter; an unknown name is ignored.
	/// </summary>
	internal static unsafe void SetEffectParameterValue(mipl.Effect* effect, string name, float value)
	{
		ParameterData parameter = NativeObjects.Get<EffectData>(effect).Find(name);
		if (parameter != null)
		{
			parameter.Value = value;
		}
	}

	internal static unsafe void SetEffectParametersDefault(mipl.Effect* effect)
	{
		foreach (ParameterData parameter in NativeObjects.Get<EffectData>(effect).Parameters)
		{
			parameter.Value = parameter.Default;
		}
	}

	internal static unsafe void SetEffectOptionalData(mipl.Effect* effect, string name, object data)
	{
		NativeObjects.Get<EffectData>(effect).OptionalData[name] = data;
	}

	internal static unsafe object GetEffectOptionalData(mipl.Effect* effect, string name)
	{
		object data;
		NativeObjects.Get<EffectData>(effect).OptionalData.TryGetValue(name, out data);
		return data;
	}

	internal static unsafe string GetParameterName(mipl.Parameter* parameter)
	{
		return NativeObjects.Get<ParameterData>(parameter).Name;
	}

	internal static unsafe object GetParameterOptionalData(mipl.Parameter* parameter)
	{
		return NativeObjects.Get<ParameterData>(parameter).OptionalData;
	}

	internal static float GetDefaultParameterValue(string effectName, string parameterName)
	{
		return EffectCatalog.GetDefault(effectName, parameterName);
	}

	internal static unsafe float GetParameterMax(mipl.Parameter* parameter)
	{
		return NativeObjects.Get<ParameterData>(parameter).Max;
	}

	internal static unsafe float GetParameterMin(mipl.Parameter* parameter)
	{
		return NativeObjects.Get<ParameterData>(parameter).Min;
	}

	/// <summary>
	/// The default value.
	/// </summary>
	internal static unsafe float GetParameterDefaultValue(mipl.Parameter* parameter)
	{
		return NativeObjects.Get<ParameterData>(parameter).Default;
	}

	/// <summary>
	/// The current value.
	/// </summary>
	internal static unsafe float GetParameterValue(mipl.Parameter* parameter)
	{
		return NativeObjects.Get<ParameterData>(parameter).Value;
	}

	/// <summary>
	/// Whether the value differs from the default.
	/// </summary>
	internal static unsafe bool IsParameterNonDefault(mipl.Parameter* parameter)
	{
		ParameterData data = NativeObjects.Get<ParameterData>(parameter);
		return data.Value != data.Default;
	}

	/// <summary>
	/// Whether the parameter is hidden.
	/// </summary>
	internal static unsafe bool IsParameterHidden(mipl.Parameter* parameter)
	{
		return NativeObjects.Get<ParameterData>(parameter).Hidden;
	}

	/// <summary>
	/// Destructor of a parameter; its values are plain fields, so there is nothing to free.
	/// </summary>
	internal static unsafe void DisposeParameter(mipl.Parameter* parameter)
	{
	}

	// ---------------------------------------------------------------------
	// Masks (mipl::MaskImage and the mask data mipl::MaskImageData)

	internal static unsafe mipl.MaskImage* CreateMask(int width, int height, float value)
	{
		return (mipl.MaskImage*)NativeObjects.Allocate(new MaskData(width, height, value));
	}

	internal static unsafe mipl.MaskImage* CopyMask(mipl.MaskImageData* mask)
	{
		return (mipl.MaskImage*)NativeObjects.Allocate(NativeObjects.Get<MaskData>(mask).Clone());
	}

	internal static unsafe mipl.MaskImage* SampleMask(mipl.MaskImageData* mask, Rectangle roi, int width, int height)
	{
		return (mipl.MaskImage*)NativeObjects.Allocate(NativeObjects.Get<MaskData>(mask).Sample(roi, width, height));
	}

	internal static unsafe List<byte> CompressMask(mipl.MaskImageData* mask)
	{
		return NativeObjects.Get<MaskData>(mask).Compress();
	}

	internal static unsafe mipl.MaskImage* DecompressMask(List<byte> data)
	{
		return (mipl.MaskImage*)NativeObjects.Allocate(MaskData.Decompress(data));
	}

	/// <summary>
	/// A mask of the luminance of each pixel.
	/// </summary>
	internal static unsafe mipl.MaskImage* CreateLuminosityMask(mipl.ImageData* image)
	{
		PixelImage pixels = NativeObjects.Get<PixelImage>(image);
		MaskData mask = new MaskData(pixels.Width, pixels.Height, 0f);
		for (int i = 0; i < mask.Values.Length; i++)
		{
			mask.Values[i] = 0.299f * pixels.Values[i * 3] + 0.587f * pixels.Values[i * 3 + 1] + 0.114f * pixels.Values[i * 3 + 2];
		}
		return (mipl.MaskImage*)NativeObjects.Allocate(mask);
	}

	internal static unsafe int GetMaskWidth(mipl.MaskImageData* mask)
	{
		return NativeObjects.Get<MaskData>(mask).Width;
	}

	internal static unsafe int GetMaskHeight(mipl.MaskImageData* mask)
	{
		return NativeObjects.Get<MaskData>(mask).Height;
	}

	/// <summary>
	/// The area in pixels.
	/// </summary>
	internal static unsafe ulong GetMaskPixelCount(mipl.MaskImageData* mask)
	{
		MaskData data = NativeObjects.Get<MaskData>(mask);
		return (ulong)data.Width * (ulong)data.Height;
	}

	/// <summary>
	/// The size of the float buffer in megabytes.
	/// </summary>
	internal static unsafe ulong GetMaskBufferMegabytes(mipl.MaskImageData* mask)
	{
		return GetMaskBufferBytes(mask) / (1024uL * 1024uL);
	}

	/// <summary>
	/// The size of the float buffer in bytes.
	/// </summary>
	internal static unsafe ulong GetMaskBufferBytes(mipl.MaskImageData* mask)
	{
		return GetMaskPixelCount(mask) * 4uL;
	}

	internal static unsafe float* GetFloatBuffer(mipl.MaskImageData* mask)
	{
		return NativeObjects.Get<MaskData>(mask).Data;
	}

	/// <summary>
	/// Fills the mask, so the whole layer shows.
	/// </summary>
	internal static unsafe void FillMask(mipl.MaskImage* mask)
	{
		NativeObjects.Get<MaskData>(mask).Fill(1f);
	}

	/// <summary>
	/// Empties the mask, so nothing of the layer shows.
	/// </summary>
	internal static unsafe void ClearMask(mipl.MaskImage* mask)
	{
		NativeObjects.Get<MaskData>(mask).Fill(0f);
	}

	internal static unsafe void SetMaskStrength(mipl.MaskImage* mask, float value)
	{
		NativeObjects.Get<MaskData>(mask).Fill(value);
	}

	/// <summary>
	/// Inverts the mask.
	/// </summary>
	internal static unsafe void InvertMask(mipl.MaskImage* mask)
	{
		NativeObjects.Get<MaskData>(mask).Invert();
	}

	/// <summary>
	/// The count of pixels that are zero.
	/// </summary>
	internal static unsafe ulong CountZeroMaskPixels(mipl.MaskImage* mask)
	{
		return (ulong)NativeObjects.Get<MaskData>(mask).ZeroCount();
	}

	/// <summary>
	/// Destructor of a mask; DeleteMaskImage then releases the object with delete.
	/// </summary>
	internal static unsafe void DisposeMaskImage(mipl.MaskImage* mask)
	{
	}

	// ---------------------------------------------------------------------
	// Brushes (mipl::BaseBrushController, mipl::BrushController, mipl::CloneAndStampController,
	// mipl::BrushSetting)

	/// <summary>
	/// A brush that paints into the layer's mask, or, with a working image, a clone stamp that
	/// paints into that image. A layer without an image gets a mask of the document's size.
	/// </summary>
	internal static unsafe mipl.BaseBrushController* CreateBrushController(mipl.BaseLayer* layer, mipl.ImageData* working, Size documentSize)
	{
		BrushData brush = new BrushData();
		brush.Layer = NativeObjects.Get<LayerData>(layer);
		brush.Working = NativeObjects.Get<PixelImage>(working);
		brush.DocumentSize = documentSize;
		return (mipl.BaseBrushController*)NativeObjects.Allocate(brush);
	}

	internal static unsafe mipl.BrushSetting* GetBrushSetting(mipl.BaseBrushController* brush)
	{
		return (mipl.BrushSetting*)NativeObjects.Allocate(NativeObjects.Get<BrushData>(brush).Setting);
	}

	internal static unsafe void SetBrushSetting(mipl.BrushSetting* setting, float opacity, float radius, float softness)
	{
		BrushSettingData data = NativeObjects.Get<BrushSettingData>(setting);
		data.Opacity = opacity;
		data.Radius = radius;
		data.Softness = softness;
	}

	internal static unsafe void SetMaskSetting(mipl.BrushSetting* setting, float feather, float density)
	{
		BrushSettingData data = NativeObjects.Get<BrushSettingData>(setting);
		data.Feather = feather;
		data.Density = density;
	}

	internal static unsafe void SetBrushMode(mipl.BaseBrushController* brush, mipl.BrushMode mode)
	{
		NativeObjects.Get<BrushData>(brush).Mode = mode;
	}

	private static unsafe MaskData BrushMask(mipl.BrushController* brush)
	{
		BrushData data = NativeObjects.Get<BrushData>(brush);
		return data.Layer.Mask ?? data.NewMask(1f);
	}

	/// <summary>
	/// Fills the mask.
	/// </summary>
	internal static unsafe void FillBrushMask(mipl.BrushController* brush)
	{
		BrushMask(brush).Fill(1f);
	}

	/// <summary>
	/// Inverts the mask.
	/// </summary>
	internal static unsafe void InvertBrushMask(mipl.BrushController* brush)
	{
		BrushMask(brush).Invert();
	}

	/// <summary>
	/// Clears the mask.
	/// </summary>
	internal static unsafe void ClearBrushMask(mipl.BrushController* brush)
	{
		BrushMask(brush).Fill(0f);
	}

	/// <summary>
	/// Applies the density: no mask value stays above it.
	/// </summary>
	internal static unsafe void ApplyBrushDensity(mipl.BrushController* brush)
	{
		float density = NativeObjects.Get<BrushData>(brush).Setting.Density;
		MaskData mask = BrushMask(brush);
		for (int i = 0; i < mask.Values.Length; i++)
		{
			mask.Values[i] = Math.Min(mask.Values[i], density);
		}
	}

	internal static unsafe void BrushStrokeStart(mipl.BaseBrushController* brush)
	{
		BrushData data = NativeObjects.Get<BrushData>(brush);
		data.UpdateRect = Rectangle.Empty;
		if (data.Working != null)
		{
			data.StrokeBackup = (float[])data.Working.Values.Clone();
		}
		else if (data.Layer.Mask != null)
		{
			data.StrokeBackup = (float[])data.Layer.Mask.Values.Clone();
		}
		else
		{
			data.StrokeBackup = null;
		}
	}

	internal static unsafe void BrushStroke(mipl.BaseBrushController* brush, double x, double y)
	{
		NativeObjects.Get<BrushData>(brush).Dab(x, y);
	}

	internal static unsafe void BrushStrokeFinish(mipl.BaseBrushController* brush)
	{
		NativeObjects.Get<BrushData>(brush).StrokeBackup = null;
	}

	/// <summary>
	/// Puts back what the stroke changed.
	/// </summary>
	internal static unsafe void BrushStrokeCancel(mipl.BaseBrushController* brush)
	{
		BrushData data = NativeObjects.Get<BrushData>(brush);
		if (data.StrokeBackup != null)
		{
			float[] target = data.Working != null ? data.Working.Values : data.Layer.Mask != null ? data.Layer.Mask.Values : null;
			if (target != null && target.Length == data.StrokeBackup.Length)
			{
				Array.Copy(data.StrokeBackup, target, target.Length);
			}
			else if (data.Working == null)
			{
				data.Layer.Mask = null;
			}
			data.StrokeBackup = null;
		}
	}

	internal static unsafe Rectangle GetBrushUpdateRect(mipl.BaseBrushController* brush)
	{
		return NativeObjects.Get<BrushData>(brush).UpdateRect;
	}

	internal static unsafe void SetClonePoints(mipl.CloneAndStampController* brush, Point clonePoint, Point stampPoint)
	{
		BrushData data = NativeObjects.Get<BrushData>(brush);
		data.ClonePoint = clonePoint;
		data.StampPoint = stampPoint;
	}

	internal static unsafe Point GetClonePoint(mipl.CloneAndStampController* brush)
	{
		return NativeObjects.Get<BrushData>(brush).ClonePoint;
	}

	internal static unsafe Point GetStampPoint(mipl.CloneAndStampController* brush)
	{
		return NativeObjects.Get<BrushData>(brush).StampPoint;
	}

	internal static unsafe mipl.Image* GetCloneWorkingImage(mipl.CloneAndStampController* brush)
	{
		return (mipl.Image*)NativeObjects.Allocate(NativeObjects.Get<BrushData>(brush).Working);
	}

	internal static unsafe Rectangle GetClonePreviewRect(mipl.CloneAndStampController* brush)
	{
		return NativeObjects.Get<BrushData>(brush).PreviewRect;
	}

	internal static unsafe void SetClonePreviewRect(mipl.CloneAndStampController* brush, Rectangle rect)
	{
		NativeObjects.Get<BrushData>(brush).PreviewRect = rect;
	}

	/// <summary>
	/// Cancels the preview of the stamp.
	/// </summary>
	internal static unsafe void CancelClonePreview(mipl.CloneAndStampController* brush)
	{
		NativeObjects.Get<BrushData>(brush).PreviewRect = Rectangle.Empty;
	}

	internal static unsafe void GetBrushSetting(mipl.BrushSetting* setting, out float opacity, out float radius, out float softness)
	{
		BrushSettingData data = NativeObjects.Get<BrushSettingData>(setting);
		opacity = data.Opacity;
		radius = data.Radius;
		softness = data.Softness;
	}

	/// <summary>
	/// Sets the mask to a gradient along the angle's direction through (cx, cy): 1 before the
	/// centre, 0 after it, blended over blendDistance; subtract takes the gradient out of the mask
	/// instead. As the gradient tool hands them, the centre is in fractions of the width and
	/// height, the angle is the drag's direction and the blend distance, the drag's length, is in
	/// fractions of the diagonal.
	/// </summary>
	internal static unsafe void ApplyLinearGradient(mipl.BrushController* brush, double cx, double cy, double angle, double blendDistance, bool subtract)
	{
		MaskData mask = BrushMask(brush);
		double nx = Math.Cos(angle);
		double ny = Math.Sin(angle);
		double blend = Math.Max(blendDistance * Math.Sqrt((double)mask.Width * mask.Width + (double)mask.Height * mask.Height), 1.0);
		cx *= mask.Width;
		cy *= mask.Height;
		for (int y = 0; y < mask.Height; y++)
		{
			for (int x = 0; x < mask.Width; x++)
			{
				double distance = (x - cx) * nx + (y - cy) * ny;
				float value = (float)Math.Min(Math.Max(0.5 - distance / blend, 0.0), 1.0);
				int i = y * mask.Width + x;
				mask.Values[i] = subtract ? Math.Min(mask.Values[i], 1f - value) : value;
			}
		}
	}

	/// <summary>
	/// Sets the mask to an elliptic gradient round (cx, cy): 1 inside the inner radius, 0 beyond
	/// the outer one, the second axis scaled by the aspect ratio and turned by the angle; invert
	/// swaps inside and outside.
	/// </summary>
	internal static unsafe void ApplyRadialGradient(mipl.BrushController* brush, double cx, double cy, double angle, double innerRadius, double outerRadius, double aspectRatio, bool invert)
	{
		MaskData mask = BrushMask(brush);
		double cos = Math.Cos(angle);
		double sin = Math.Sin(angle);
		double aspect = aspectRatio > 0.0 ? aspectRatio : 1.0;
		double outer = Math.Max(outerRadius, innerRadius + 1e-6);
		for (int y = 0; y < mask.Height; y++)
		{
			for (int x = 0; x < mask.Width; x++)
			{
				double u = (x - cx) * cos + (y - cy) * sin;
				double v = ((y - cy) * cos - (x - cx) * sin) / aspect;
				double r = Math.Sqrt(u * u + v * v);
				float value = (float)Math.Min(Math.Max((outer - r) / (outer - innerRadius), 0.0), 1.0);
				mask.Values[y * mask.Width + x] = invert ? 1f - value : value;
			}
		}
	}

	// ---------------------------------------------------------------------
	// Histograms (mipl::ImageHistogram, mipl::HistogramColors)

	internal static unsafe mipl.ImageHistogram* CreateHistogram()
	{
		return (mipl.ImageHistogram*)NativeObjects.Allocate(new HistogramData());
	}

	internal static unsafe mipl.HistogramColors* CreateHistogramColors()
	{
		return (mipl.HistogramColors*)NativeObjects.Allocate(new HistogramColorsData());
	}

	internal static unsafe void CalculateHistogram(mipl.ImageHistogram* histogram, mipl.ImageData* image)
	{
		NativeObjects.Get<HistogramData>(histogram).Calculate(NativeObjects.Get<PixelImage>(image));
	}

	/// <summary>
	/// The counts of one channel: 0 red, 1 green, 2 blue, 3 luminance.
	/// </summary>
	internal static unsafe int[] GetHistogramCounts(mipl.ImageHistogram* histogram, int channel)
	{
		return NativeObjects.Get<HistogramData>(histogram).Counts[channel];
	}

	/// <summary>
	/// Sets a colour: 0 red, 1 green, 2 blue, 3 luminance, 4 curves, 5 background.
	/// </summary>
	internal static unsafe void SetHistogramColor(mipl.HistogramColors* colors, int index, Color color)
	{
		HistogramColorsData data = NativeObjects.Get<HistogramColorsData>(colors);
		switch (index)
		{
		case 0:
			data.Red = color;
			break;
		case 1:
			data.Green = color;
			break;
		case 2:
			data.Blue = color;
			break;
		case 3:
			data.Luminance = color;
			break;
		case 4:
			data.Curves = color;
			break;
		default:
			data.Background = color;
			break;
		}
	}

	internal static unsafe Color GetHistogramColor(mipl.HistogramColors* colors, int index)
	{
		HistogramColorsData data = NativeObjects.Get<HistogramColorsData>(colors);
		switch (index)
		{
		case 0:
			return data.Red;
		case 1:
			return data.Green;
		case 2:
			return data.Blue;
		case 3:
			return data.Luminance;
		case 4:
			return data.Curves;
		default:
			return data.Background;
		}
	}

	/// <summary>
	/// R, G, B bytes of a width x height drawing of the histogram on the background colour: for
	/// each channel in histogramType (1 red, 2 green, 4 blue, 8 or 16 luminance; 32 red, green and
	/// blue as lines) the count of each level as a column, highest count at full height.
	/// </summary>
	internal static unsafe byte[] DrawHistogram(mipl.ImageHistogram* histogram, mipl.HistogramColors* colors, int histogramType, int width, int height, bool useCurvesColor)
	{
		HistogramData data = NativeObjects.Get<HistogramData>(histogram);
		HistogramColorsData palette = NativeObjects.Get<HistogramColorsData>(colors);
		byte[] pixels = new byte[width * height * 3];
		for (int i = 0; i < width * height; i++)
		{
			pixels[i * 3] = palette.Background.R;
			pixels[i * 3 + 1] = palette.Background.G;
			pixels[i * 3 + 2] = palette.Background.B;
		}
		bool lines = (histogramType & 32) != 0;
		int[] channels = { 1, 2, 4, 8 | 16 };
		Color[] channelColors = { palette.Red, palette.Green, palette.Blue, palette.Luminance };
		for (int channel = 0; channel < 4; channel++)
		{
			bool drawn = (histogramType & channels[channel]) != 0 || (lines && channel < 3);
			if (!drawn)
			{
				continue;
			}
			int[] counts = data.Counts[channel];
			int max = 1;
			foreach (int count in counts)
			{
				max = Math.Max(max, count);
			}
			Color color = useCurvesColor ? palette.Curves : channelColors[channel];
			for (int x = 0; x < width; x++)
			{
				int level = Math.Min(x * 256 / width, 255);
				int top = height - (int)Math.Round((double)counts[level] * height / max);
				for (int y = Math.Max(top, 0); y < height; y++)
				{
					if (lines && y > top)
					{
						break;
					}
					int p = (y * width + x) * 3;
					pixels[p] = color.R;
					pixels[p + 1] = color.G;
					pixels[p + 2] = color.B;
				}
			}
		}
		return pixels;
	}

	/// <summary>
	/// Destructor of a histogram; DeleteImageHistogram then releases the object with delete.
	/// </summary>
	internal static unsafe void DestroyHistogram(mipl.ImageHistogram* histogram)
	{
	}

	/// <summary>
	/// Destructor of a processor; DeleteImageProcessor then releases the object with delete.
	/// </summary>
	internal static unsafe void DisposeImageProcessor(mipl.ImageProcessor* processor)
	{
	}

	// ---------------------------------------------------------------------
	// Holders of the handle classes (std::shared_ptr)

	internal static unsafe void* CreateHolder(void* pointer)
	{
		return NativeObjects.NewHolder(pointer);
	}

	internal static unsafe void ReleaseHolder(void* holder)
	{
		NativeObjects.FreeHolder(holder);
	}

	internal static unsafe void ResetHolder(void* holder, void* pointer)
	{
		NativeObjects.Reset(holder, pointer);
	}

	/// <summary>
	/// A second owner's pointer to the same object.
	/// </summary>
	internal static unsafe void* ShareObject(void* pointer)
	{
		return NativeObjects.Share(pointer);
	}

	internal static unsafe void ReleaseObject(void* pointer)
	{
		NativeObjects.Release(pointer);
	}

	internal static unsafe bool IsSameObject(void* left, void* right)
	{
		return NativeObjects.Get<object>(left) == NativeObjects.Get<object>(right);
	}

	// ---------------------------------------------------------------------
	// GL renderer: there is no GL context here, so textures and pixel buffers are only numbered.

	private static int _lastGLName;

	internal static unsafe uint CreateTexture(uint width, uint height, void* data, mipl.TextureFormat format, mipl.TextureFilter minFilter, mipl.TextureFilter magFilter)
	{
		return (uint)System.Threading.Interlocked.Increment(ref _lastGLName);
	}

	/// <summary>
	/// Updates a texture from a pixel buffer.
	/// </summary>
	internal static void UpdateTextureFromPixelBuffer(uint texture, uint width, uint height, uint pixelBuffer)
	{
	}

	internal static unsafe void SetTextureImage(uint texture, mipl.TextureFormat format, uint x, uint y, uint width, uint height, void* data)
	{
	}

	internal static void SetTextureFilter(uint texture, mipl.TextureFilter minFilter, mipl.TextureFilter magFilter)
	{
	}

	internal static uint CreatePixelBuffer(mipl.PixelBufferObjectType type, ulong bytesCount)
	{
		return (uint)System.Threading.Interlocked.Increment(ref _lastGLName);
	}

	internal static unsafe void UploadPixelData(uint pixelBuffer, void* data, ulong bytesCount)
	{
	}

	/// <summary>
	/// Deletes a pixel buffer.
	/// </summary>
	internal static void DeletePixelBuffer(uint pixelBuffer)
	{
	}

	/// <summary>
	/// Tears down the renderer's thread state.
	/// </summary>
	internal static void ResetThreadState()
	{
	}

	// ---------------------------------------------------------------------
	// Runtime

	/// <summary>
	/// Shuts the engine down; the stand-in holds nothing beyond managed objects.
	/// </summary>
	internal static void ShutdownRuntime()
	{
	}

	/// <summary>
	/// Sets up the crash handler; the stand-in writes no crash dumps.
	/// </summary>
	internal static void InstallCrashHandler()
	{
	}

	/// <summary>
	/// Writes a crash dump for the exception; the stand-in writes none.
	/// </summary>
	internal static unsafe void WriteCrashDump(mipl.CMiplException* exception)
	{
	}

	internal static unsafe void AssignCapturedException(tbb.captured_exception* destination, tbb.captured_exception* source)
	{
		Buffer.MemoryCopy(source, destination, 48, 48);
	}

	internal static unsafe void DisposeCapturedException(tbb.captured_exception* value)
	{
	}

	// ---------------------------------------------------------------------
	// Memory and the STL/boost helpers. Blocks come from the unmanaged heap. The containers and
	// variants these helpers build are the native engine's own; the stand-in builds none, so the
	// helpers that construct, copy or destroy their elements have nothing to do.

	/// <summary>
	/// operator new for _Count elements of _Size bytes.
	/// </summary>
	internal static unsafe void* ian(ulong _Count, ulong _Size, bool _IsStatic)
	{
		return (void*)Marshal.AllocHGlobal((IntPtr)(long)Math.Max(_Count * _Size, 1uL));
	}

	/// <summary>
	/// operator delete for a block of ian.
	/// </summary>
	internal static unsafe void iao(void* _Ptr, ulong _Count, ulong _Size)
	{
		FreeBlockDefault(_Ptr);
	}

	internal static unsafe void FreeBlockDefault(void* block)
	{
		if (block != null)
		{
			Marshal.FreeHGlobal((IntPtr)block);
		}
	}

	internal static unsafe void ReleaseBuffer(void* block)
	{
		FreeBlockDefault(block);
	}

	/// <summary>
	/// Sized delete of a mipl object: releases its pointer.
	/// </summary>
	internal static unsafe void delete(void* pointer, ulong size)
	{
		NativeObjects.Release(pointer);
	}

	/// <summary>
	/// Placement delete: frees nothing.
	/// </summary>
	internal static unsafe void delete(void* pointer, void* place)
	{
	}

	internal static unsafe void AssignNativeRecord24(std.NativeRecord24* destination, std.NativeRecord24* source)
	{
		Buffer.MemoryCopy(source, destination, 24, 24);
	}

	internal static unsafe void DestroyNativeRecord24(std.NativeRecord24* value)
	{
	}

	internal static unsafe void DestroyNativeBlockBase(std.NativeBlockBase* value)
	{
	}

	/// <summary>
	/// Compares a std::string (MSVC layout: 16-byte inline buffer, size at +16, capacity at +24,
	/// a heap pointer in the buffer from capacity 16 on) with a C string, as strcmp does.
	/// </summary>
	internal static unsafe int jyf(std.er* _Left, sbyte* _Right)
	{
		ulong size = *(ulong*)((byte*)_Left + 16);
		byte* text = StringText(_Left);
		for (ulong i = 0; ; i++)
		{
			int left = i < size ? text[i] : 0;
			int right = (byte)_Right[i];
			if (left != right || right == 0)
			{
				return left - right;
			}
		}
	}

	/// <summary>
	/// Compares two std::string values as std::string::compare does.
	/// </summary>
	internal static unsafe int jyf(std.er* _Left, std.er* _Right)
	{
		ulong leftSize = *(ulong*)((byte*)_Left + 16);
		ulong rightSize = *(ulong*)((byte*)_Right + 16);
		byte* left = StringText(_Left);
		byte* right = StringText(_Right);
		for (ulong i = 0; i < leftSize && i < rightSize; i++)
		{
			if (left[i] != right[i])
			{
				return left[i] - right[i];
			}
		}
		return leftSize.CompareTo(rightSize);
	}

	private static unsafe byte* StringText(std.er* value)
	{
		return *(ulong*)((byte*)value + 24) >= 16uL ? *(byte**)value : (byte*)value;
	}

	internal static unsafe void iew(std.fc* _Ptr, std.fc* source)
	{
	}

	internal static unsafe void jyb(std.qs* _Ptr, std.qs* source)
	{
	}

	internal static unsafe int plc(void* storage, std.er* operand)
	{
		return 1;
	}

	internal static unsafe void ieq(std.GLImageDataPtr* _Ptr, std.GLImageDataPtr* source)
	{
	}

	internal static unsafe void jww(void* _Ptr, void* source)
	{
	}

	internal static unsafe void jwx(void* _Ptr)
	{
	}

	internal static unsafe void jza(void* self)
	{
	}

	internal static unsafe void jzs(void* self)
	{
	}

	internal static unsafe void jzx(void* self)
	{
	}

	internal static unsafe void* kbz(void* self)
	{
		return null;
	}

	internal static unsafe std.qw* kfi(std.aig _First, std.aig _Last, std.qw* _Ptr, std.qu* self)
	{
		return _Ptr;
	}

	internal static unsafe std.er* kgl(boost.dr* operand)
	{
		return (std.er*)operand;
	}

	internal static unsafe std.fc* kgm(boost.dr* operand)
	{
		return (std.fc*)operand;
	}

	internal static unsafe std.qs* kgn(boost.dr* operand)
	{
		return (std.qs*)operand;
	}

	internal static unsafe std.GLImageDataPtr* kgo(boost.dr* operand)
	{
		return (std.GLImageDataPtr*)operand;
	}

	internal static unsafe void kha(int internal_which, int logical_which, void* visitor, void* storage, boost.mpl.dj __unnamed004, boost.dr.has_fallback_type_ no_backup_flag, void* __unnamed006, void* __unnamed007)
	{
	}

	internal static unsafe std.qw* khh(std.qw* _First, std.qw* _Last, std.qw* _Ptr, std.qu* self)
	{
		return _Ptr;
	}

	internal static unsafe void khy(void* self)
	{
	}

	internal static unsafe void kls(void* visitor, std.fc* operand, int tag)
	{
	}

	internal static unsafe void klu(void* visitor, std.er* operand, int tag)
	{
	}

	internal static unsafe void klw(void* visitor, std.qs* operand, int tag)
	{
	}

	internal static unsafe void kly(void* visitor, std.GLImageDataPtr* operand, int tag)
	{
	}

	internal static unsafe void kti(void* self)
	{
	}

	internal static unsafe void kve(void* self)
	{
	}

	internal static unsafe void* kww(void* self)
	{
		return null;
	}

	internal static unsafe void kxg(void* _Ptr, uint flags)
	{
	}

	internal static unsafe void kxk(void* self)
	{
	}

	internal static unsafe std.ala* kxx(std.aku* self, std.alk* _Val)
	{
		return null;
	}

	internal static unsafe void kyh(void* _Ptr, void* source)
	{
	}

	internal static unsafe void kzd(void* self)
	{
	}

	internal static unsafe std.er* lak(std.er* _First, std.er* _Last, std.er* _Ptr, std.alc* self)
	{
		return _Ptr;
	}

	internal static unsafe void lay(void* self, std.er* _Ptr, std.er* source)
	{
	}

	internal static unsafe void lev(void* self)
	{
	}

	internal static unsafe void lks(void* visitor, almevik.AffineTransform* operand, int tag)
	{
	}

	internal static unsafe void lnv(boost.di* variant, almevik.AffineTransform* rhs)
	{
	}

	internal static unsafe void lpc(void* visitor, almevik.AffineTransform* operand, int tag)
	{
	}

	internal static unsafe void lrr(void* self)
	{
	}

	internal static unsafe std.er* lvg(std.azq _First, std.azq _Last, std.er* _Ptr, std.alc* allocator)
	{
		return _Ptr;
	}

	internal static unsafe almevik.AffineTransform* lwg(boost.di* operand)
	{
		return (almevik.AffineTransform*)operand;
	}

	internal static unsafe void lwh(std.ali* allocator, std.er* _Ptr, std.er* value)
	{
	}

	internal static unsafe void maa(Exiv2.gm* exifData, Exiv2.go* target)
	{
	}

	internal static unsafe void mab(Exiv2.gm* exifData, Exiv2.go* target)
	{
	}

	internal static unsafe void pjr(std.fc* _Ptr, std.fc* operand)
	{
	}

	internal static unsafe void pke(std.qs* _Ptr, std.qs* operand)
	{
	}
}
