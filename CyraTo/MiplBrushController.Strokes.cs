namespace CyraTo
{
	public partial class MiplBrushController
	{
		internal MiplBrushController(BrushControllerHandle brushController, BrushSettingHandle brushSetting)
		{
			_brushController = brushController;
			_brushSetting = brushSetting;
		}

		internal unsafe global::mipl.BaseBrushController* GetNativeController()
		{
			return (global::mipl.BaseBrushController*)_brushController.op_MemberSelection();
		}

		public unsafe void SetBrushSettings(BrushSettingWrapper brushSetting)
		{
			if (brushSetting != null)
			{
				MiplNative.SetBrushSetting(_brushSetting.op_MemberSelection(), brushSetting.Opacity, brushSetting.Radius, brushSetting.Softness);
			}
		}

		public unsafe void SetMaskSetting(MaskSettingWrapper maskSetting)
		{
			if (maskSetting != null)
			{
				MiplNative.SetMaskSetting(_brushSetting.op_MemberSelection(), maskSetting.Feather, maskSetting.Density);
			}
		}

		public unsafe void StartStroke()
		{
			MiplNative.BrushStrokeStart(GetNativeController());
		}

		/// <summary>
		/// Paints a dab at the point, in image pixels.
		/// </summary>
		public unsafe void Stroke(System.Windows.Point point)
		{
			MiplNative.BrushStroke(GetNativeController(), point.X, point.Y);
		}

		public unsafe void FinishStroke()
		{
			MiplNative.BrushStrokeFinish(GetNativeController());
		}

		/// <summary>
		/// Puts back what the stroke painted.
		/// </summary>
		public unsafe void CancelStroke()
		{
			MiplNative.BrushStrokeCancel(GetNativeController());
		}

		/// <summary>
		/// Makes the mask a gradient across the line through the centre point: 1 on one side, 0
		/// on the other, with a blend of BlendDistance pixels between; DoSubtract takes the
		/// gradient out of the mask instead. A preview draws the same as the final gradient.
		/// </summary>
		public unsafe void ApplyLinearGradient(LinearGradientSettingWrapper setting, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isPreview)
		{
			MiplNative.ApplyLinearGradient(_brushController.op_MemberSelection(), setting.CenterPoint.X, setting.CenterPoint.Y, setting.RotationRadians, setting.BlendDistance, setting.DoSubtract);
		}

		/// <summary>
		/// Makes the mask an elliptic gradient round the centre point: 1 inside InnerRadius, 0
		/// beyond OuterRadius; DoInvert swaps inside and outside. A preview draws the same as the
		/// final gradient.
		/// </summary>
		public unsafe void ApplyRadialGradient(RadialGradientSettingWrapper setting, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isPreview)
		{
			MiplNative.ApplyRadialGradient(_brushController.op_MemberSelection(), setting.CenterPoint.X, setting.CenterPoint.Y, setting.RotationRadians, setting.InnerRadius, setting.OuterRadius, setting.AxesAspectRatio, setting.DoInvert);
		}
	}
}
