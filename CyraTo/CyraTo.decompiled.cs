/*
 * Wraps a native imaging library so managed WPF code can use it. The sealed handle classes each
 * hold a pointer to a native smart-pointer slot and dereference it to reach the live native
 * object. The Mipl* wrappers keep such handles and forward each call to a MiplNative function,
 * casting to a native base type where that function expects one. Disposal runs outside in: a
 * wrapper's Dispose(true) clears its native slots where it has a ReleaseNative step, then disposes
 * its handles, and the handle classes here pick DestroyHandle or FinalizeHandle depending on the
 * dispose path. Wrappers with callbacks hold a GCHandle and free it on both paths.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CyraTo
{
	public sealed partial class BrushSettingHandle : IDisposable
	{
		/// <summary>
		/// Points at the native smart-pointer slot, not at the BrushSetting itself;
		/// op_MemberSelection has to read through it to get the object.
		/// </summary>
		private unsafe std.BrushSettingPtr* pPtr;

		/// <summary>
		/// Reads the pointer stored at the start of the slot on every call, so callers get whatever
		/// object the slot holds at that moment rather than a cached copy.
		/// </summary>
		[SpecialName]
		public unsafe mipl.BrushSetting* op_MemberSelection()
		{
			return *(mipl.BrushSetting**)pPtr;
		}

		/// <summary>
		/// Exposes the slot address itself, unlike op_MemberSelection, for callers that need the
		/// smart pointer rather than the raw object.
		/// </summary>
		public unsafe std.BrushSettingPtr* GetPointer()
		{
			return pPtr;
		}

		/// <summary>
		/// The attribute lets this method observe corrupted-state exceptions raised from native
		/// code on .NET Framework. The true path (from Dispose) runs DestroyHandle; the false path
		/// runs FinalizeHandle, kept separate because finalization must not rely on other managed
		/// objects.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				DestroyHandle();
			}
			else
			{
				FinalizeHandle();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Stops the GC from finalizing this object, so the FinalizeHandle path is not entered
			// after DestroyHandle has already run.
			GC.SuppressFinalize(this);
		}
	}

	public partial class MiplCloneAndStampController : IDisposable
	{
		private readonly CloneControllerHandle _controller;

		private readonly BrushSettingHandle _brushSetting;

		/// <summary>
		/// Never read by the members here; it exists only as stored state.
		/// </summary>
		private ImageOrientationEnum _imageOrientation;

		/// <summary>
		/// Nulls both native slots, controller first, before Dispose releases the handles that own
		/// them.
		/// </summary>
		private unsafe void ReleaseNative()
		{
			_controller.op_Assign((mipl.CloneAndStampController*)null);
			_brushSetting.op_Assign((mipl.BrushSetting*)null);
		}

		/// <summary>
		/// Only Brush and Erase are forwarded. Any other BrushModeEnum value leaves the native mode
		/// unchanged, whereas MiplBrushController also maps EraseDodgeNBurn.
		/// </summary>
		public unsafe void SetBrushMode(BrushModeEnum brushMode)
		{
			switch (brushMode)
			{
			case BrushModeEnum.Brush:
				// The native setter takes the base brush controller type, so the clone controller
				// pointer is cast down to it.
				MiplNative.SetBrushMode((mipl.BaseBrushController*)_controller.op_MemberSelection(), mipl.BrushMode.Brush);
				break;
			case BrushModeEnum.Erase:
				MiplNative.SetBrushMode((mipl.BaseBrushController*)_controller.op_MemberSelection(), mipl.BrushMode.Erase);
				break;
			}
		}

		public unsafe void CancelPreview()
		{
			MiplNative.CancelClonePreview(_controller.op_MemberSelection());
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The nested finally blocks mean that even if ReleaseNative or the brush-setting
				// disposal throws, the controller handle is still disposed. The brush setting
				// always goes before the controller.
				try
				{
					ReleaseNative();
				}
				finally
				{
					try
					{
						((IDisposable)_brushSetting).Dispose();
					}
					finally
					{
						((IDisposable)_controller).Dispose();
					}
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class ConvertImageHelper
	{
		private unsafe delegate float GetPixelValue(float* maskData, mipl.fl maskSize, int h, int w);

		/// <summary>
		/// Treats data as tightly packed 3-byte pixels with no row padding. For example, 640×480
		/// gives stride 640*3 = 1920 and buffer size 1920*480 = 921600 bytes; a source with padded
		/// rows would come out skewed.
		/// </summary>
		public unsafe BitmapSource ConvertImage(mipl.Rgb24Pixel* data, int width, int height, int dpiX, int dpiY)
		{
			IntPtr intPtr;
			BitmapPalette palette;
			// In Rgb24, each pixel is one byte each of red, green and blue in that order. The
			// palette stays null because the format is not indexed.
			PixelFormat pixelFormat = PixelFormats.Rgb24;
			palette = null;
			intPtr = new IntPtr(data);
			return BitmapSource.Create(width, height, (double)dpiX, (double)dpiY, pixelFormat, palette, intPtr, width * height * 3, width * 3);
		}
	}

	public partial class MiplImageLayer : IMiplBaseLayer, IDisposable
	{
		private readonly ImageLayerHandle _imageLayer;

		/// <summary>
		/// Returned by GetId but not assigned in the members here.
		/// </summary>
		private uint _id;

		public virtual uint GetId()
		{
			return _id;
		}

		public virtual unsafe void RemoveMask()
		{
			// This and the layer methods below share one pattern with MiplAdjustmentLayer: they
			// cast the layer to the native base layer type and forward to MiplNative, so both
			// classes can serve as IMiplBaseLayer.
			MiplNative.RemoveLayerMask((mipl.BaseLayer*)_imageLayer.op_MemberSelection());
		}

		/// <summary>
		/// U1 marshals the bool as a single byte, which is the layout the native side uses for its
		/// boolean.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool IsEnabled()
		{
			return MiplNative.IsLayerEnabled((mipl.BaseLayer*)_imageLayer.op_MemberSelection());
		}

		public virtual unsafe void SetEnabled([MarshalAs(UnmanagedType.U1)] bool flag)
		{
			MiplNative.SetLayerEnabled((mipl.BaseLayer*)_imageLayer.op_MemberSelection(), flag);
		}

		public virtual unsafe uint GetLevel()
		{
			// The native level is cast straight to uint with no range check.
			return (uint)MiplNative.GetLayerLevel((mipl.BaseLayer*)_imageLayer.op_MemberSelection());
		}

		public virtual unsafe float GetOpacity()
		{
			return MiplNative.GetLayerOpacity((mipl.BaseLayer*)_imageLayer.op_MemberSelection());
		}

		public virtual unsafe void SetOpacity(float opacity)
		{
			MiplNative.SetLayerOpacity((mipl.BaseLayer*)_imageLayer.op_MemberSelection(), opacity);
		}

		public virtual unsafe float GetEffectAmount()
		{
			return MiplNative.GetLayerEffectAmount((mipl.BaseLayer*)_imageLayer.op_MemberSelection());
		}

		public virtual unsafe void SetEffectAmount(float amount)
		{
			MiplNative.SetLayerEffectAmount((mipl.BaseLayer*)_imageLayer.op_MemberSelection(), amount);
		}

		public virtual unsafe BlendModeEnum GetBlendMode()
		{
			// A plain cast, so the managed BlendModeEnum and native BlendModeType must keep the
			// same numeric values for every mode.
			return (BlendModeEnum)MiplNative.GetBlendMode((mipl.BaseLayer*)_imageLayer.op_MemberSelection());
		}

		public virtual unsafe void SetBlendMode(BlendModeEnum blendMode)
		{
			MiplNative.SetBlendMode((mipl.BaseLayer*)_imageLayer.op_MemberSelection(), (mipl.BlendModeType)blendMode);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				((IDisposable)_imageLayer).Dispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class MiplImageInpainter : IDisposable
	{
		/// <summary>
		/// Has the shape of the native progress callback; the userData pointer is accepted but
		/// ignored by ImageInpaintProgress.
		/// </summary>
		private unsafe delegate void ImageInpaintProgressDelegateInternal(double progress, void* userData);

		private ImageInpaintProgressDelegate _callback;

		/// <summary>
		/// Keeps a delegate reachable while native code may call it. It must be freed exactly once,
		/// which FreeCallbackHandle guards.
		/// </summary>
		private GCHandle gcHandleCallback;

		/// <summary>
		/// Forwards only the progress value, and only when a managed callback is set, so a native
		/// progress report with no subscriber does nothing.
		/// </summary>
		private unsafe void ImageInpaintProgress(double progress, void* userData)
		{
			if (_callback != null)
			{
				_callback(progress);
			}
		}

		private void FreeCallbackHandle()
		{
			// GCHandle.Free throws InvalidOperationException on an unallocated handle. The
			// IsAllocated check makes repeated dispose calls harmless.
			if (gcHandleCallback.IsAllocated)
			{
				gcHandleCallback.Free();
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			// Both branches free the callback handle, so it is released whether the object is
			// disposed explicitly or finalized.
			if (disposing)
			{
				FreeCallbackHandle();
			}
			else
			{
				FreeCallbackHandle();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public sealed partial class BrushControllerHandle : IDisposable
	{
		/// <summary>
		/// Same slot scheme as BrushSettingHandle: this points at the smart pointer, and
		/// op_MemberSelection reads the BrushController out of it.
		/// </summary>
		private unsafe std.BrushControllerPtr* pPtr;

		[SpecialName]
		public unsafe mipl.BrushController* op_MemberSelection()
		{
			return *(mipl.BrushController**)pPtr;
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				DestroyHandle();
			}
			else
			{
				FinalizeHandle();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public partial class MiplBrushController : IDisposable
	{
		private readonly BrushControllerHandle _brushController;

		private readonly BrushSettingHandle _brushSetting;

		private ImageOrientationEnum _imageOrientation;

		private unsafe void ReleaseNative()
		{
			_brushController.op_Assign((mipl.BrushController*)null);
			_brushSetting.op_Assign((mipl.BrushSetting*)null);
		}

		public unsafe void SetFill()
		{
			MiplNative.FillBrushMask(_brushController.op_MemberSelection());
		}

		public unsafe void Invert()
		{
			MiplNative.InvertBrushMask(_brushController.op_MemberSelection());
		}

		public unsafe void Clear()
		{
			MiplNative.ClearBrushMask(_brushController.op_MemberSelection());
		}

		/// <summary>
		/// Forces the native side to apply the density setting to the mask now rather than waiting
		/// for its own trigger.
		/// </summary>
		public unsafe void ForceDensityFeatherApplying()
		{
			MiplNative.ApplyBrushDensity(_brushController.op_MemberSelection());
		}

		/// <summary>
		/// Unlike the clone controller, this maps all three brush modes; any other value still
		/// leaves the native mode untouched.
		/// </summary>
		public unsafe void SetBrushMode(BrushModeEnum brushMode)
		{
			switch (brushMode)
			{
			case BrushModeEnum.Brush:
				MiplNative.SetBrushMode((mipl.BaseBrushController*)_brushController.op_MemberSelection(), mipl.BrushMode.Brush);
				break;
			case BrushModeEnum.Erase:
				MiplNative.SetBrushMode((mipl.BaseBrushController*)_brushController.op_MemberSelection(), mipl.BrushMode.Erase);
				break;
			case BrushModeEnum.EraseDodgeNBurn:
				MiplNative.SetBrushMode((mipl.BaseBrushController*)_brushController.op_MemberSelection(), mipl.BrushMode.EraseDodgeNBurn);
				break;
			}
		}

		/// <summary>
		/// Only stores the value; no native call is made here.
		/// </summary>
		public void SetImageOrientation(ImageOrientationEnum imageOrientation)
		{
			_imageOrientation = imageOrientation;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Same teardown order as the clone controller: clear the slots, dispose the brush
				// setting, then the controller, with finally blocks so a throw cannot skip the
				// controller.
				try
				{
					ReleaseNative();
				}
				finally
				{
					try
					{
						((IDisposable)_brushSetting).Dispose();
					}
					finally
					{
						((IDisposable)_brushController).Dispose();
					}
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public sealed partial class ParameterHandle : IDisposable
	{
		/// <summary>
		/// Smart-pointer slot for a native parameter; op_MemberSelection at the end of this class
		/// dereferences it.
		/// </summary>
		private unsafe std.ParameterPtr* pPtr;

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				DestroyHandle();
			}
			else
			{
				FinalizeHandle();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		[SpecialName]
		public unsafe mipl.Parameter* op_MemberSelection()
		{
			return *(mipl.Parameter**)pPtr;
		}
	}

	public partial class MiplParameter : IDisposable
	{
		private readonly ParameterHandle _parameter;

		/// <summary>
		/// These getters read the native parameter each time, so values reflect any change made
		/// through the native object since the last call.
		/// </summary>
		public unsafe float GetMaxValue()
		{
			return MiplNative.GetParameterMax(_parameter.op_MemberSelection());
		}

		public unsafe float GetMinValue()
		{
			return MiplNative.GetParameterMin(_parameter.op_MemberSelection());
		}

		public unsafe float GetDefaultValue()
		{
			return MiplNative.GetParameterDefaultValue(_parameter.op_MemberSelection());
		}

		public unsafe float GetValue()
		{
			return MiplNative.GetParameterValue(_parameter.op_MemberSelection());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsNonDefault()
		{
			return MiplNative.IsParameterNonDefault(_parameter.op_MemberSelection());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsHidden()
		{
			return MiplNative.IsParameterHidden(_parameter.op_MemberSelection());
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				((IDisposable)_parameter).Dispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public partial class MiplEffect : IDisposable
	{
		private readonly EffectHandle _effect;

		private uint _id;

		public uint GetId()
		{
			return _id;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				((IDisposable)_effect).Dispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public partial class MiplAdjustmentLayer : IMiplBaseLayer, IDisposable
	{
		private readonly AdjustmentLayerHandle _adjustmentLayer;

		/// <summary>
		/// Holds the layer's effects in list order. Lookups by id scan it linearly.
		/// </summary>
		private List<MiplEffect> _effects;

		private uint _id;

		/// <summary>
		/// Returns false when no effect has that id; otherwise the result comes from the overload
		/// that takes a MiplEffect.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool RemoveEffect(uint idEffect)
		{
			MiplEffect effect = GetEffect(idEffect);
			if (effect == null)
			{
				return false;
			}
			return RemoveEffect(effect);
		}

		/// <summary>
		/// Linear scan: the first effect whose id matches wins, so with duplicate ids later ones
		/// are never found. An empty list or no match returns null.
		/// </summary>
		public MiplEffect GetEffect(uint idEffect)
		{
			int index = default(int);
			// The outer loop runs at most once; it exists so the empty-list check can break
			// straight to the null return.
			while (true)
			{
				index = 0;
				if (0 >= _effects.Count)
				{
					break;
				}
				do
				{
					if (_effects[index].GetId() == idEffect)
					{
						return _effects[index];
					}
					index++;
				}
				while (index < _effects.Count);
				break;
			}
			return null;
		}

		/// <summary>
		/// Indexes the list directly, so a pos outside 0..Count-1 throws
		/// ArgumentOutOfRangeException instead of returning a sentinel.
		/// </summary>
		public uint GetIdEffect(int pos)
		{
			return _effects[pos].GetId();
		}

		/// <summary>
		/// An unknown idEffect is silently ignored, as are unknown ids in SetOptionalDataParameter.
		/// </summary>
		public void SetParameterValue(uint idEffect, string nameParameter, float value)
		{
			MiplEffect effect = GetEffect(idEffect);
			if (effect != null)
			{
				effect.SetParameterValue(nameParameter, value);
			}
		}

		/// <summary>
		/// Resets every effect in list order; with no effects it does nothing.
		/// </summary>
		public void SetParametersDefault()
		{
			int index = default(int);
			while (true)
			{
				index = 0;
				if (0 >= _effects.Count)
				{
					break;
				}
				do
				{
					_effects[index].SetParametersDefault();
					index++;
				}
				while (index < _effects.Count);
				break;
			}
		}

		/// <summary>
		/// Returns null for an unknown id, so callers must tell that apart from a list that is
		/// merely empty.
		/// </summary>
		public List<MiplParameter> GetEffectParameters(uint idEffect)
		{
			MiplEffect effect = GetEffect(idEffect);
			if (effect == null)
			{
				return null;
			}
			return effect.GetParameters();
		}

		public void SetOptionalDataParameter(uint idEffect, string nameParameter, object optionalData)
		{
			MiplEffect effect = GetEffect(idEffect);
			if (effect != null)
			{
				effect.SetOptionalData(nameParameter, optionalData);
			}
		}

		/// <summary>
		/// Returns null both for an unknown effect id and for whatever null the effect itself
		/// returns.
		/// </summary>
		public object GetOptionalData(uint idEffect, string nameParameter)
		{
			MiplEffect effect = GetEffect(idEffect);
			if (effect == null)
			{
				return null;
			}
			return effect.GetOptionalData(nameParameter);
		}

		public virtual uint GetId()
		{
			return _id;
		}

		public virtual unsafe void RemoveMask()
		{
			MiplNative.RemoveLayerMask((mipl.BaseLayer*)_adjustmentLayer.op_MemberSelection());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool IsEnabled()
		{
			return MiplNative.IsLayerEnabled((mipl.BaseLayer*)_adjustmentLayer.op_MemberSelection());
		}

		public virtual unsafe void SetEnabled([MarshalAs(UnmanagedType.U1)] bool flag)
		{
			MiplNative.SetLayerEnabled((mipl.BaseLayer*)_adjustmentLayer.op_MemberSelection(), flag);
		}

		public virtual unsafe uint GetLevel()
		{
			return (uint)MiplNative.GetLayerLevel((mipl.BaseLayer*)_adjustmentLayer.op_MemberSelection());
		}

		public virtual unsafe float GetOpacity()
		{
			return MiplNative.GetLayerOpacity((mipl.BaseLayer*)_adjustmentLayer.op_MemberSelection());
		}

		public virtual unsafe void SetOpacity(float opacity)
		{
			MiplNative.SetLayerOpacity((mipl.BaseLayer*)_adjustmentLayer.op_MemberSelection(), opacity);
		}

		public virtual unsafe float GetEffectAmount()
		{
			return MiplNative.GetLayerEffectAmount((mipl.BaseLayer*)_adjustmentLayer.op_MemberSelection());
		}

		public virtual unsafe void SetEffectAmount(float amount)
		{
			MiplNative.SetLayerEffectAmount((mipl.BaseLayer*)_adjustmentLayer.op_MemberSelection(), amount);
		}

		public virtual unsafe BlendModeEnum GetBlendMode()
		{
			return (BlendModeEnum)MiplNative.GetBlendMode((mipl.BaseLayer*)_adjustmentLayer.op_MemberSelection());
		}

		public virtual unsafe void SetBlendMode(BlendModeEnum blendMode)
		{
			MiplNative.SetBlendMode((mipl.BaseLayer*)_adjustmentLayer.op_MemberSelection(), (mipl.BlendModeType)blendMode);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				((IDisposable)_adjustmentLayer).Dispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public partial class MiplHDR : IDisposable
	{
		/// <summary>
		/// Managed receiver for merge-phase notifications; HdrMergingCallBack does nothing while it
		/// is null.
		/// </summary>
		private ConnectHDRMergingDelegate _hdrCallback;
		private GCHandle gcHandleCallback;

		/// <summary>
		/// Passes the native phase to the managed callback as its raw int value, so consumers must
		/// match the native numbering.
		/// </summary>
		private void HdrMergingCallBack(mipl.HDRMergingPhaseName hdrMergingPhaseName)
		{
			if (_hdrCallback != null)
			{
				_hdrCallback((int)hdrMergingPhaseName);
			}
		}

		private void FreeCallbackHandle()
		{
			if (gcHandleCallback.IsAllocated)
			{
				gcHandleCallback.Free();
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			// As in MiplImageInpainter, both dispose paths free the callback handle, and the
			// IsAllocated check keeps a second call harmless.
			if (disposing)
			{
				FreeCallbackHandle();
			}
			else
			{
				FreeCallbackHandle();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public sealed partial class ImageHistogramHandle : IDisposable
	{
		/// <summary>
		/// Slot holding the native histogram; op_MemberSelection reads the raw pointer out of it.
		/// </summary>
		private unsafe std.ImageHistogramPtr* pPtr;

		[SpecialName]
		public unsafe mipl.ImageHistogram* op_MemberSelection()
		{
			return *(mipl.ImageHistogram**)pPtr;
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				DestroyHandle();
			}
			else
			{
				FinalizeHandle();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public sealed partial class HistogramColorsHandle : IDisposable
	{
		/// <summary>
		/// Slot for the histogram color data, disposed separately from the histogram by
		/// MiplImageHistogram.
		/// </summary>
		private unsafe std.HistogramColorsPtr* pPtr;

		[SpecialName]
		public unsafe mipl.HistogramColors* op_MemberSelection()
		{
			return *(mipl.HistogramColors**)pPtr;
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				DestroyHandle();
			}
			else
			{
				FinalizeHandle();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public partial class MiplImageHistogram : IDisposable
	{
		private readonly ImageHistogramHandle _imageHistogram;

		private readonly HistogramColorsHandle _histogramColors;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Colors are disposed before the histogram. The finally block ensures the
				// histogram handle is released even if the colors disposal throws.
				try
				{
					((IDisposable)_histogramColors).Dispose();
				}
				finally
				{
					((IDisposable)_imageHistogram).Dispose();
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Carries an affine matrix in WPF Matrix layout: a point (x, y) maps to (x*M11 + y*M21 +
	/// OffsetX, x*M12 + y*M22 + OffsetY). For example, M11 = M22 = 2 with OffsetX = 5 maps (1, 1)
	/// to (7, 2).
	/// </summary>
	public class AffineTransformWrapper
	{
		public float M11;

		public float M12;

		public float M21;

		public float M22;

		public float OffsetX;

		public float OffsetY;

		/// <summary>
		/// Not set by the Matrix conversion, so it stays false unless a caller assigns it; the same
		/// holds for AppendCropTransform.
		/// </summary>
		public bool DocumentTransform;

		public bool AppendCropTransform;

		/// <summary>
		/// Narrows each double to float, so very large offsets or fine fractional values lose
		/// precision in the conversion.
		/// </summary>
		public static implicit operator AffineTransformWrapper(Matrix matrix)
		{
			AffineTransformWrapper affineTransformWrapper = new AffineTransformWrapper();
			affineTransformWrapper.M11 = (float)matrix.M11;
			affineTransformWrapper.M12 = (float)matrix.M12;
			affineTransformWrapper.M21 = (float)matrix.M21;
			affineTransformWrapper.M22 = (float)matrix.M22;
			affineTransformWrapper.OffsetX = (float)matrix.OffsetX;
			affineTransformWrapper.OffsetY = (float)matrix.OffsetY;
			return affineTransformWrapper;
		}
	}

	/// <summary>
	/// Pairs a background and a foreground image produced together; both may be null until
	/// assigned.
	/// </summary>
	public class TransformImages
	{
		public BitmapSource Background;

		public BitmapSource Foreground;
	}

	public sealed partial class ImageProcessorHandle : IDisposable
	{
		/// <summary>
		/// Slot for the native image processor; op_MemberSelection dereferences it, while
		/// GetPointer returns the slot itself.
		/// </summary>
		private unsafe std.ImageProcessorPtr* pPtr;

		[SpecialName]
		public unsafe mipl.ImageProcessor* op_MemberSelection()
		{
			return *(mipl.ImageProcessor**)pPtr;
		}

		public unsafe std.ImageProcessorPtr* GetPointer()
		{
			return pPtr;
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				DestroyHandle();
			}
			else
			{
				FinalizeHandle();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public sealed partial class ProcessorOutputHandle : IDisposable
	{
		/// <summary>
		/// Slot for native processor output. Only the slot address is exposed here, through
		/// GetPointer.
		/// </summary>
		private unsafe std.ProcessorOutputPtr* pPtr;

		public unsafe std.ProcessorOutputPtr* GetPointer()
		{
			return pPtr;
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				DestroyHandle();
			}
			else
			{
				FinalizeHandle();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
