using System.Drawing;
using System.Windows.Media.Imaging;

namespace CyraTo
{
	public partial class MiplCloneAndStampController
	{
		/// <summary>
		/// The preview and the low resolution result fit into a square of this side.
		/// </summary>
		private const int LowResolutionSide = 1024;

		internal MiplCloneAndStampController(CloneControllerHandle controller, BrushSettingHandle brushSetting, ImageOrientationEnum imageOrientation)
		{
			_controller = controller;
			_brushSetting = brushSetting;
			_imageOrientation = imageOrientation;
		}

		private unsafe global::mipl.BaseBrushController* GetNativeController()
		{
			return (global::mipl.BaseBrushController*)_controller.op_MemberSelection();
		}

		public unsafe void SetBrushSettings(BrushSettingWrapper brushSetting)
		{
			if (brushSetting != null)
			{
				MiplNative.SetBrushSetting(_brushSetting.op_MemberSelection(), brushSetting.Opacity, brushSetting.Radius, brushSetting.Softness);
			}
		}

		public unsafe void StartStroke()
		{
			MiplNative.BrushStrokeStart(GetNativeController());
		}

		/// <summary>
		/// Stamps at the point (image pixels) what lies at the same offset from the clone point as
		/// the point from the stamp point.
		/// </summary>
		public unsafe void Stroke(System.Windows.Point point)
		{
			MiplNative.BrushStroke(GetNativeController(), point.X, point.Y);
		}

		public unsafe void FinishStroke()
		{
			MiplNative.BrushStrokeFinish(GetNativeController());
		}

		public unsafe void CancelStroke()
		{
			MiplNative.BrushStrokeCancel(GetNativeController());
		}

		public unsafe System.Windows.Point GetClonePoint()
		{
			Point point = MiplNative.GetClonePoint(_controller.op_MemberSelection());
			return new System.Windows.Point(point.X, point.Y);
		}

		public unsafe void SetClonePoint(System.Windows.Point clonePoint)
		{
			MiplNative.SetClonePoints(_controller.op_MemberSelection(), new Point((int)clonePoint.X, (int)clonePoint.Y), MiplNative.GetStampPoint(_controller.op_MemberSelection()));
		}

		public unsafe System.Windows.Point GetStampPoint()
		{
			Point point = MiplNative.GetStampPoint(_controller.op_MemberSelection());
			return new System.Windows.Point(point.X, point.Y);
		}

		public unsafe void SetStampPoint(System.Windows.Point stampPoint)
		{
			MiplNative.SetClonePoints(_controller.op_MemberSelection(), MiplNative.GetClonePoint(_controller.op_MemberSelection()), new Point((int)stampPoint.X, (int)stampPoint.Y));
		}

		/// <summary>
		/// The part of the working image the strokes since StartStroke changed.
		/// </summary>
		public unsafe Rectangle GetWorkingImageUpdateRect()
		{
			return MiplNative.GetBrushUpdateRect(GetNativeController());
		}

		public unsafe Rectangle GetPreviewUpdateRect()
		{
			return MiplNative.GetClonePreviewRect(_controller.op_MemberSelection());
		}

		/// <summary>
		/// Marks the brush's area round the point as the preview.
		/// </summary>
		public unsafe void Preview(System.Windows.Point point)
		{
			BrushSettingWrapper setting = GetBrushSettingValues();
			int radius = (int)System.Math.Ceiling(setting.Radius);
			MiplNative.SetClonePreviewRect(_controller.op_MemberSelection(), new Rectangle((int)point.X - radius, (int)point.Y - radius, radius * 2 + 1, radius * 2 + 1));
		}

		private unsafe BrushSettingWrapper GetBrushSettingValues()
		{
			BrushSettingWrapper setting = new BrushSettingWrapper();
			MiplNative.GetBrushSetting(_brushSetting.op_MemberSelection(), out setting.Opacity, out setting.Radius, out setting.Softness);
			return setting;
		}

		/// <summary>
		/// The part roi of the working image scaled to the size. finalRect is where the caller
		/// shows it and does not change the pixels.
		/// </summary>
		public unsafe BitmapSource GetLastResult(Rectangle roi, Size size, Rectangle finalRect)
		{
			using (MiplImage image = GetWorkingPart(roi, size))
			{
				return image.GetImage();
			}
		}

		public BitmapSource GetFullResultLowRes()
		{
			using (MiplImage image = GetWorkingPart(Rectangle.Empty, GetLowResolutionSize()))
			{
				return image.GetImage();
			}
		}

		/// <summary>
		/// The preview area of the working image, or null when there is no preview.
		/// </summary>
		public unsafe BitmapSource GetPreview()
		{
			Rectangle rect = GetPreviewUpdateRect();
			if (rect.IsEmpty)
			{
				return null;
			}
			using (MiplImage image = GetWorkingPart(rect, rect.Size))
			{
				return image.GetImage();
			}
		}

		public MiplGLImage GetLastGLResult(Rectangle roi, Size size, Rectangle finalRect)
		{
			return ToGLImage(GetWorkingPart(roi, size));
		}

		public MiplGLImage GetFullGLResultLowRes()
		{
			return ToGLImage(GetWorkingPart(Rectangle.Empty, GetLowResolutionSize()));
		}

		public MiplGLImage GetGLPreview()
		{
			Rectangle rect = GetPreviewUpdateRect();
			if (rect.IsEmpty)
			{
				return null;
			}
			return ToGLImage(GetWorkingPart(rect, rect.Size));
		}

		/// <summary>
		/// A copy of the whole working image.
		/// </summary>
		public unsafe MiplImage GetFullResult()
		{
			global::mipl.Image* working = MiplNative.GetCloneWorkingImage(_controller.op_MemberSelection());
			try
			{
				return new MiplImage(new ImageHandle(MiplNative.CopyImage((global::mipl.ImageData*)working)));
			}
			finally
			{
				MiplNative.ReleaseObject(working);
			}
		}

		/// <summary>
		/// Maps the rectangle of the working image into the view of the given size, turned by the
		/// image orientation.
		/// </summary>
		public Rectangle GeVisualUpdateRect(Rectangle rect, Size size)
		{
			return MiplFlipRotateHelper.GeVisualUpdateRect(rect, size, _imageOrientation);
		}

		private unsafe MiplImage GetWorkingPart(Rectangle roi, Size size)
		{
			global::mipl.Image* working = MiplNative.GetCloneWorkingImage(_controller.op_MemberSelection());
			try
			{
				return new MiplImage(new ImageHandle(MiplNative.SampleImage((global::mipl.ImageData*)working, roi, size.Width, size.Height)));
			}
			finally
			{
				MiplNative.ReleaseObject(working);
			}
		}

		private unsafe Size GetLowResolutionSize()
		{
			global::mipl.Image* working = MiplNative.GetCloneWorkingImage(_controller.op_MemberSelection());
			try
			{
				int width = MiplNative.GetImageWidth((global::mipl.ImageData*)working);
				int height = MiplNative.GetImageHeight((global::mipl.ImageData*)working);
				return width >= height ? new Size(System.Math.Min(width, LowResolutionSide), -1) : new Size(-1, System.Math.Min(height, LowResolutionSide));
			}
			finally
			{
				MiplNative.ReleaseObject(working);
			}
		}

		/// <summary>
		/// Hands the image's pixels to a GL image and disposes the image.
		/// </summary>
		internal static unsafe MiplGLImage ToGLImage(MiplImage image)
		{
			using (image)
			{
				Size size = image.GetSize();
				return new MiplGLImage(new GLImageDataHandle((global::mipl.ImageData*)MiplNative.ShareObject(image.GetNativeData())), (uint)size.Width, (uint)size.Height);
			}
		}
	}
}
