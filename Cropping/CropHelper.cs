/*
 * Computes crop geometry for an image shown under a transform inside a control. The crop rectangle
 * stays centred in the control while the image moves beneath it. Each drag, resize and rotate step
 * is checked by GetIntersectedPoints, which maps the crop's four corners into image pixels and
 * flags any corner that falls outside the image. The search loops advance in 0.5-unit steps, with
 * the X step scaled by the aspect coefficient for fixed ratios, and keep the last size or location
 * that had no flagged corner. Afterwards the rotated crop's pixel bounding box is shrunk by
 * ScaleSizeToFit until it fits, and GetShiftToFit turns any leftover overflow into an image
 * offset. The class holds no fields, so results come back as return values, out parameters or
 * assignments to CropData.
 */
using System;
using System.Linq;
using System.Windows;
using Cropping.Enums;
using Cropping.Helpers;
using System.Windows.Media.Imaging;
using Cropping.Models;
using System.Windows.Media;
using System.Windows.Controls;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Cropping
{
	public class CropHelper
	{
		/// <summary>
		/// Minimum crop side in screen units (this line and the next). Resize deltas are clamped so
		/// width and height stay at or above 100, and ScaleSizeToFit never returns a side below
		/// these values.
		/// </summary>
		public const double _minCropScreenUnitsHeight = 100;
		public const double _minCropScreenUnitsWidth = 100;
		/// <summary>
		/// Step size in screen units for every incremental search. GetDeltaCrop* return it for edge
		/// handles, and GetTuningStepDefault returns it with the sign of the requested delta.
		/// </summary>
		private const double _defaultTuningStep = .5;
		private const double _defaultTuningStepIntersection = .5;

		/// <summary>
		/// Renders the rotated crop region of sourceImage into a new bitmap of cropWidth ×
		/// cropHeight pixels. The image is rotated about the crop centre, translated so that centre
		/// lands mid-target, and rendered at the source DPI.
		/// </summary>
		public static BitmapSource GetCroppedImage(BitmapSource sourceImage,
			System.Drawing.Point cropCenterPoint, int cropWidth, int cropHeight, double cropAngle)
		{
			// WPF lays out in units of 1/96 inch, so pixel coordinates are scaled by 96/DPI. For
			// example, at 192 DPI a crop centre of (400, 300) px becomes (200, 150) units.
			var deviceIndependentDpi = new Point(96.0 / sourceImage.DpiX, 96.0 / sourceImage.DpiY);
			var centerPoint = new Point(cropCenterPoint.X * deviceIndependentDpi.X, cropCenterPoint.Y * deviceIndependentDpi.Y);
			// Turning the image by the negative crop angle about the crop centre straightens the
			// crop region so it lines up with the output bitmap's axes.
			var rotateTransform = new RotateTransform
			{
				CenterX = centerPoint.X,
				CenterY = centerPoint.Y,
				Angle = -cropAngle
			};

			// Moves the crop centre to the middle of the target. At 96 DPI with cropWidth 200 and
			// centre X 400, offsetX = 100 − 400 = −300, so the centre lands at X 100.
			var offsetX = (cropWidth * deviceIndependentDpi.X) / 2 - centerPoint.X;
			var offsetY = (cropHeight * deviceIndependentDpi.Y) / 2 - centerPoint.Y;

			TranslateTransform translateTransform = new TranslateTransform
			{
				X = offsetX,
				Y = offsetY
			};

			// TransformGroup applies its children in the order added. The rotation must come
			// first, because it is defined about the untranslated crop centre.
			TransformGroup group = new TransformGroup();
			group.Children.Add(rotateTransform);
			group.Children.Add(translateTransform);

			Image image = new Image
			{
				Stretch = Stretch.None,
				Source = sourceImage,
				RenderTransform = group
			};

			Canvas imageContainer = new Canvas();
			imageContainer.Children.Add(image);

			// The canvas is not hosted in a window, so it is arranged by hand to give it a layout
			// before RenderTargetBitmap draws it.
			imageContainer.Arrange(new Rect(0, 0, sourceImage.PixelWidth, sourceImage.PixelHeight));

			// Anything rendered outside the cropWidth × cropHeight area is clipped away.
			RenderTargetBitmap targetBitmap = new RenderTargetBitmap(cropWidth, cropHeight, sourceImage.DpiX, sourceImage.DpiY, PixelFormats.Default);
			targetBitmap.Render(imageContainer);

			return targetBitmap;
		}

		/// <summary>
		/// Returns the crop's width-to-height coefficient for the chosen ratio. Ratio_Free and any
		/// value the switch does not list keep originalRatio. Inversion is applied last, to every
		/// case. For example, Ratio_16_9 gives 1.777…, or 0.5625 when isRatioInvert is set;
		/// Ratio_Transposed with inversion gives back originalRatio.
		/// </summary>
		public double GetRatioCoefficient(CropRatioEnum ratio, double originalRatio, double customRatio, bool isRatioInvert)
		{
			double ratioCoefficient = originalRatio;
			switch (ratio)
			{
				case CropRatioEnum.Ratio_Original:
					ratioCoefficient = originalRatio;
					break;
				case CropRatioEnum.Ratio_Transposed:
					ratioCoefficient = 1.0 / originalRatio;
					break;
				case CropRatioEnum.Ratio_FacebookCover:
					ratioCoefficient = (820.0 / 312.0);
					break;
				case CropRatioEnum.Ratio_FacebookFeed:
					ratioCoefficient = 1.1979695431472082;
					break;
				case CropRatioEnum.Ratio_Custom:
					ratioCoefficient = customRatio;
					break;

				case CropRatioEnum.Ratio_16_10:
					ratioCoefficient = 16.0 / 10.0;
					break;
				case CropRatioEnum.Ratio_16_9:
					ratioCoefficient = 16.0 / 9.0;
					break;
				case CropRatioEnum.Ratio_11_85:
					ratioCoefficient = 11.0 / 8.5;
					break;
				case CropRatioEnum.Ratio_7_5:
					ratioCoefficient = 7.0 / 5.0;
					break;
				case CropRatioEnum.Ratio_5_4:
					ratioCoefficient = 5.0 / 4.0;
					break;
				case CropRatioEnum.Ratio_4_3:
					ratioCoefficient = 4.0 / 3.0;
					break;
				case CropRatioEnum.Ratio_3_2:
					ratioCoefficient = 3.0 / 2.0;
					break;
				case CropRatioEnum.Ratio_1_1:
					ratioCoefficient = 1.0;
					break;
				case CropRatioEnum.Ratio_2_3:
					ratioCoefficient = 2.0 / 3.0;
					break;
				case CropRatioEnum.Ratio_3_4:
					ratioCoefficient = 3.0 / 4.0;
					break;
				case CropRatioEnum.Ratio_4_5:
					ratioCoefficient = 4.0 / 5.0;
					break;
				case CropRatioEnum.Ratio_5_7:
					ratioCoefficient = 5.0 / 7.0;
					break;
				case CropRatioEnum.Ratio_85_11:
					ratioCoefficient = 8.5 / 11.0;
					break;
				case CropRatioEnum.Ratio_9_16:
					ratioCoefficient = 9.0 / 16.0;
					break;
				case CropRatioEnum.Ratio_10_16:
					ratioCoefficient = 10.0 / 16.0;
					break;
				case CropRatioEnum.Ratio_Free:
					break;
			}

			// A coefficient of 0, such as a customRatio of 0, inverts to positive infinity rather
			// than throwing.
			ratioCoefficient = isRatioInvert ? 1 / ratioCoefficient : ratioCoefficient;

			return ratioCoefficient;
		}

		/// <summary>
		/// Top-left corner that centres size inside controlSize. For example, 400×300 in 800×600
		/// gives (200, 150). The result is negative on an axis where size exceeds the control.
		/// </summary>
		public Point GetCenteredLocation(Size size, Size controlSize)
		{
			return new Point((controlSize.Width - size.Width) / 2, (controlSize.Height - size.Height) / 2);
		}

		/// <summary>
		/// Largest rectangle of the given ratio inside outerSize less padding, centred on the free
		/// axis. With outer 400×300, padding 10 and ratio 2, width 380 gives height 190, which
		/// fits, so the location is (10, 55). With ratio 1, height 380 exceeds 280, so the rect
		/// becomes 280×280 at (60, 10). A non-positive ratio returns an empty rect at the origin.
		/// </summary>
		public Rect GetInscribedRect(Size outerSize, double paddingWidth, double widthToHeightRatio)
		{
			if (widthToHeightRatio <= 0)
			{
				return new Rect();
			}

			var width = outerSize.Width - 2 * paddingWidth;
			var height = width / widthToHeightRatio;
			var location = new Point(paddingWidth, (outerSize.Height - height) / 2);

			if (height > outerSize.Height - 2 * paddingWidth)
			{
				height = outerSize.Height - 2 * paddingWidth;
				width = height * widthToHeightRatio;
				location = new Point((outerSize.Width - width) / 2, paddingWidth);
			}

			// Size throws on negative dimensions, so a padding larger than the outer size is
			// clamped to a zero-sized rect here. The location itself is not clamped.
			width = width < 0 ? 0 : width;
			height = height < 0 ? 0 : height;

			return new Rect(location, new Size(width, height));
		}

		/// <summary>
		/// Converts a screen length to whole pixels, never below 0. A non-positive ratio returns 0.
		/// </summary>
		public int ConvertScreenUnitsToPixels(double sizeInScreenUnits, double pixelToUnitRatio)
		{
			if (pixelToUnitRatio <= 0)
			{
				return 0;
			}

			// The multiply and divide cancel, so the screen length is rounded to a whole unit
			// before scaling; Math.Round sends .5 to the even neighbour. For example, 10.4 units
			// at 2.5 px/unit rounds to 10 and gives 25 px; 12.5 units rounds to 12 and gives 30
			// px.
			var result = (int)(Math.Round(sizeInScreenUnits * pixelToUnitRatio / pixelToUnitRatio) * pixelToUnitRatio);

			if (result < 0)
			{
				return 0;
			}

			return result;
		}

		/// <summary>
		/// Same conversion without the clamp at zero. GetIntersectedPoints needs corners left of or
		/// above the image to stay negative so that they register as outside.
		/// </summary>
		public int ConvertScreenUnitsToPixelsForIntersected(double sizeInScreenUnits, double pixelToUnitRatio)
		{
			if (pixelToUnitRatio <= 0)
			{
				return 0;
			}

			var result = (int)(Math.Round(sizeInScreenUnits * pixelToUnitRatio / pixelToUnitRatio) * pixelToUnitRatio);
			return result;
		}

		/// <summary>
		/// No guard on the ratio: a ratio of 0 yields infinity, or NaN when sizeInPixels is also 0.
		/// </summary>
		public double ConvertPixelsToScreenUnits(int sizeInPixels, double pixelToUnitRatio)
		{
			return (sizeInPixels / pixelToUnitRatio);
		}

		/// <summary>
		/// Clamps only one side of a requested pixel crop to the image and derives the other from
		/// the ratio coefficient, truncated to int. Height is checked when isRatioInvert is set;
		/// otherwise width is checked. When the checked side fits, both inputs are returned
		/// unchanged.
		/// </summary>
		public void GetInvertNewCropSize(System.Drawing.Size imagePxSize, int newCropPxWidth, int newCropPxHeigth,
			CropRatioEnum cropRatio, bool isRatioInvert, double imageWidthToHeightRatio, double cropWidthToHeightRatio,
			out int width, out int height)
		{
			width = newCropPxWidth;
			height = newCropPxHeigth;

			var newCropRatio = GetRatioCoefficient(cropRatio, imageWidthToHeightRatio, cropWidthToHeightRatio, isRatioInvert);
			if (isRatioInvert)
			{
				if (newCropPxHeigth > imagePxSize.Height)
				{
					height = imagePxSize.Height;
					width = (int)(height * newCropRatio);
				}
			}
			else
			{
				if (newCropPxWidth > imagePxSize.Width)
				{
					width = imagePxSize.Width;
					height = (int)(width * newCropRatio);
				}
			}
		}

		/// <summary>
		/// Turns a handle drag into the amount to subtract from the crop's width (X) and height
		/// (Y). A positive value shrinks the crop. Right and Bottom handles negate the drag, so
		/// dragging outward grows the crop.
		/// </summary>
		private Point GetAdjustedDeltaCropOnResize(Point cropDelta, Size cropSize, CropRatioEnum cropRatio,
			bool isRatioInvert, double imageWidthToHeightRatio, double cropWidthToHeightRatio,
			HorizontalAlignment resizerHorizontalAlignment, VerticalAlignment resizerVerticalAlignment)
		{
			var adjustedCropDelta = new Point();

			switch (resizerHorizontalAlignment)
			{
				case HorizontalAlignment.Left:
					// Caps the shrink so the width cannot fall below 100. With width 180 and a
					// drag of 120, the cap gives 80 and leaves width 100.
					adjustedCropDelta.X = Math.Min(cropDelta.X, cropSize.Width - _minCropScreenUnitsWidth);
					break;
				case HorizontalAlignment.Right:
					adjustedCropDelta.X = Math.Min(-cropDelta.X, cropSize.Width - _minCropScreenUnitsWidth);
					break;
			}

			// Side handle (Left or Right) with a fixed ratio: Y is derived so that the new height
			// equals the new width divided by the coefficient.
			if (cropRatio != CropRatioEnum.Ratio_Free &&
				(resizerHorizontalAlignment == HorizontalAlignment.Left || resizerHorizontalAlignment == HorizontalAlignment.Right) &&
				!(resizerVerticalAlignment == VerticalAlignment.Top || resizerVerticalAlignment == VerticalAlignment.Bottom))
			{
				// For example, crop 400×300 at ratio 4/3 with a left drag of 40: new width 360 and
				// height 360/(4/3) = 270, so Y = 30.
				adjustedCropDelta.Y = cropSize.Height - (cropSize.Width - adjustedCropDelta.X) /
										GetRatioCoefficient(cropRatio, imageWidthToHeightRatio, cropWidthToHeightRatio, isRatioInvert);

				return adjustedCropDelta;
			}

			switch (resizerVerticalAlignment)
			{
				case VerticalAlignment.Top:
					adjustedCropDelta.Y = Math.Min(cropDelta.Y, cropSize.Height - _minCropScreenUnitsHeight);
					break;
				case VerticalAlignment.Bottom:
					adjustedCropDelta.Y = Math.Min(-cropDelta.Y, cropSize.Height - _minCropScreenUnitsHeight);
					break;
			}

			// Top or Bottom handle alone with a fixed ratio: X is derived from the new height
			// instead.
			if (cropRatio != CropRatioEnum.Ratio_Free &&
				(resizerVerticalAlignment == VerticalAlignment.Top || resizerVerticalAlignment == VerticalAlignment.Bottom) &&
				!(resizerHorizontalAlignment == HorizontalAlignment.Left || resizerHorizontalAlignment == HorizontalAlignment.Right))
			{
				// For example, crop 400×300 at ratio 4/3 with a top drag of 30: new height 270,
				// new width 360, so X = 40.
				adjustedCropDelta.X = cropSize.Width - (cropSize.Height - adjustedCropDelta.Y) *
										GetRatioCoefficient(cropRatio, imageWidthToHeightRatio, cropWidthToHeightRatio, isRatioInvert);
				return adjustedCropDelta;
			}

			// Corner handle with a fixed ratio: the clamped vertical delta is replaced by one
			// derived from X, so the horizontal drag decides the size. With Ratio_Free both deltas
			// stay independent.
			if (cropRatio != CropRatioEnum.Ratio_Free)
			{
				adjustedCropDelta.Y = cropSize.Height - (cropSize.Width - adjustedCropDelta.X) /
										GetRatioCoefficient(cropRatio, imageWidthToHeightRatio, cropWidthToHeightRatio, isRatioInvert);
				return adjustedCropDelta;
			}

			return adjustedCropDelta;
		}

		/// <summary>
		/// Maps the centre of the control through the transform that MatrixHelper builds from the
		/// image matrix and location, giving the crop centre in the image's coordinate space.
		/// </summary>
		public Point GetCropCenterPointRelatedToImage(Matrix matrix, Size controlSize, Point imageLocation)
		{
			var centerPoint = new Point(controlSize.Width / 2, controlSize.Height / 2);
			return MatrixHelper.GetTransformedPoint(MatrixHelper.GetTransformMatrix(matrix, imageLocation), centerPoint);
		}

		/// <summary>
		/// Image shift that matches a crop size change: half the delta, signed by the handle side,
		/// and 0 for a centre alignment.
		/// </summary>
		public Point GetDeltaImage(Point deltaCrop, HorizontalAlignment resizerHorizontalAlignment,
			VerticalAlignment resizerVerticalAlignment)
		{
			return new Point(GetDeltaImageHorizontal(resizerHorizontalAlignment, deltaCrop.X),
				GetDeltaImageVertical(resizerVerticalAlignment, deltaCrop.Y));
		}

		/// <summary>
		/// One search step per axis: 0.5 for an edge alignment, 0 for Center or Stretch.
		/// </summary>
		public Point GetDeltaCrop(HorizontalAlignment resizerHorizontalAlignment, VerticalAlignment resizerVerticalAlignment)
		{
			return new Point(GetDeltaCropHorizontal(resizerHorizontalAlignment),
							GetDeltaCropVertical(resizerVerticalAlignment));
		}

		/// <summary>
		/// Moves the image by the drag delta. If any crop corner would leave the image, it uses the
		/// furthest step-wise position that stayed inside instead. Either way it then adds the
		/// shift that brings the rotated pixel crop's bounding box back within the image.
		/// </summary>
		public Point GetMovedImageLocation(Matrix currentMatrix, Point imageDragDelta, CropRatioEnum cropRatio,
			bool isRatioInvert, double customCropWidthToHeightRatio, double angle, Rect cropRect, Rect imageRect,
			System.Drawing.Size imagePixelSize, double pixelToUnitRatio, System.Drawing.Point cropLocationPx,
			int cropWidthPx, int cropHeightPx)
		{
			var newImageMatrix = MatrixHelper.CopyMatrixTransform(currentMatrix);

			var newImageLocation = imageRect.Location;
			newImageLocation.Offset(imageDragDelta.X, imageDragDelta.Y);

			// Checks only the full destination. The step-wise search runs only when the full move
			// fails.
			var auxPoints = GetIntersectedPoints(newImageMatrix, cropRect, imagePixelSize, newImageLocation, pixelToUnitRatio);
			if (auxPoints != RectPointEnum.None)
			{
				newImageLocation = MoveImageFindLastNotIntersection(currentMatrix, imageDragDelta, cropRatio, isRatioInvert,
					customCropWidthToHeightRatio, cropRect, imageRect, imagePixelSize, pixelToUnitRatio);
			}
			// The bounding box comes from the caller's pixel crop location, size and angle, not
			// from newImageLocation, so the fit shift reflects the crop as the caller last
			// measured it.
			var boundingBox = GetBoundingBox(cropLocationPx, cropWidthPx, cropHeightPx, angle);
			var fit2 = GetShiftToFit(imagePixelSize, boundingBox, pixelToUnitRatio);
			newImageLocation.X += fit2.X;
			newImageLocation.Y += fit2.Y;
			return newImageLocation;
		}

		/// <summary>
		/// Resizes the crop from a handle drag while keeping the image under it. The clamped delta
		/// shrinks the crop, the crop is re-centred, and the image shifts by half the delta. If
		/// that leaves a corner outside the image, the step-wise search finds the last valid size
		/// and location. The result is then scaled and shifted to fit the rotated pixel bounds.
		/// </summary>
		public Size GetResizedCropSize(Matrix currentMatrix, Point cropDragDelta,
			HorizontalAlignment resizerHorizontalAlignment, VerticalAlignment resizerVerticalAlignment, Size controlSize,
			CropRatioEnum cropRatio, bool isRatioInvert, double customWidthToHeightRatio, double angle, Size cropSize,
			Rect imageRect, System.Drawing.Size imagePixelSize, out Point newImageLocation,
			double pixelToUnitRatio, System.Drawing.Point cropLocationPx, int cropWidthPx, int cropHeightPx)
		{
			var newImageMatrix = MatrixHelper.CopyMatrixTransform(currentMatrix);

			var adjustedCropDelta = GetAdjustedDeltaCropOnResize(cropDragDelta, cropSize, cropRatio, isRatioInvert,
				GetWidthToHeightRatio(imagePixelSize), customWidthToHeightRatio, resizerHorizontalAlignment, resizerVerticalAlignment);

			newImageLocation = imageRect.Location;

			Size newCropSize = cropSize;

			newCropSize.Width -= adjustedCropDelta.X;
			newCropSize.Height -= adjustedCropDelta.Y;

			// Re-centring moves each edge by half the size change. The image shift below keeps the
			// edge opposite the handle over the same image position.
			Point cropLocation = GetCenteredLocation(newCropSize, controlSize);

			//Calculate Horizontal resize delta for Image
			var deltaImage = GetDeltaImage(adjustedCropDelta, resizerHorizontalAlignment, resizerVerticalAlignment);
			newImageLocation.X -= deltaImage.X;
			newImageLocation.Y -= deltaImage.Y;

			// On failure both out values are overwritten by the search, which restarts from the
			// original cropSize and imageRect rather than from this attempt.
			if (GetIntersectedPoints(newImageMatrix, new Rect(cropLocation, newCropSize), imagePixelSize, newImageLocation, pixelToUnitRatio) != RectPointEnum.None)
			{
				ResizeCropFindLastNotIntersection(currentMatrix, adjustedCropDelta, resizerHorizontalAlignment,
					resizerVerticalAlignment, out newCropSize, out newImageLocation, cropRatio, isRatioInvert,
					customWidthToHeightRatio, controlSize, cropSize, imageRect, imagePixelSize, pixelToUnitRatio);
			}

			var boundingBox = GetBoundingBox(cropLocationPx, cropWidthPx, cropHeightPx, angle);
			// The rotated crop may still be larger than the image in pixels. It is scaled down
			// repeatedly until its bounding box fits or the size stops changing, and ScaleSizeToFit
			// keeps at least 100 units per side. The box is rebuilt from the original pixel
			// location with the new size.
			while (NeedScaleToFit(imagePixelSize, boundingBox))
			{
				var scaledCropSize = ScaleSizeToFit(imagePixelSize, boundingBox, newCropSize);
				if (scaledCropSize == newCropSize)
				{
					break;
				}
				newCropSize = scaledCropSize;
				boundingBox = GetBoundingBox(cropLocationPx,
					ConvertScreenUnitsToPixelsForIntersected(newCropSize.Width, pixelToUnitRatio),
					ConvertScreenUnitsToPixelsForIntersected(newCropSize.Height, pixelToUnitRatio), angle);
			}
			// Pixel overflow of the bounding box, converted to screen units by pixelToUnitRatio,
			// is added to the image location.
			var fit2 = GetShiftToFit(imagePixelSize, boundingBox, pixelToUnitRatio);
			newImageLocation.X += fit2.X;
			newImageLocation.Y += fit2.Y;

			return newCropSize;
		}

		/// <summary>
		/// Shrinks the crop 0.5 at a time on the sides named by the flagged corners, shifting the
		/// image half a step each time, until no corner lies outside the image. The side to shrink
		/// is re-chosen from each new set of flagged corners.
		/// </summary>
		public Size GetInitResizedCropSize(Matrix currentMatrix, RectPointEnum lastIntersection,
			Size controlSize, CropRatioEnum cropRatio, bool isRatioInvert, double customWidthToHeightRatio, double angle, Size cropSize,
			Rect imageRect, System.Drawing.Size imagePixelSize, out Point newImageLocation, double pixelToUnitRatio)
		{
			var newImageMatrix = MatrixHelper.CopyMatrixTransform(currentMatrix);

			bool isNotIntersected = false;

			newImageLocation = imageRect.Location;

			Point adjustDeltaXY = new Point(0.5, 0.5);

			Size newCropSize = cropSize;

			// With lastIntersection None both alignments come out Center. The first pass then
			// changes nothing and only tests the current crop.
			var horizontalAligment = GetNextHorizontalAlignment(lastIntersection);
			var verticalAligment = GetNextVerticalAlignment(lastIntersection);
			while (!isNotIntersected)
			{
				adjustDeltaXY = GetDeltaCrop(horizontalAligment, verticalAligment);

				// Stops and returns the current size when another step would make a side negative.
				if ((newCropSize.Width - adjustDeltaXY.X) < 0 || (newCropSize.Height - adjustDeltaXY.Y) < 0)
				{
					return newCropSize;
				}

				newCropSize.Width -= adjustDeltaXY.X;
				newCropSize.Height -= adjustDeltaXY.Y;

				Point cropLocation = GetCenteredLocation(newCropSize, controlSize);

				//Calculate Horizontal resize delta for Image
				var deltaImage = GetDeltaImage(adjustDeltaXY, horizontalAligment, verticalAligment);
				newImageLocation.X -= deltaImage.X;
				newImageLocation.Y -= deltaImage.Y;

				var auxPoints = GetIntersectedPoints(newImageMatrix, new Rect(cropLocation, newCropSize), imagePixelSize,
					newImageLocation, pixelToUnitRatio);

				if (auxPoints == RectPointEnum.None)
				{
					return newCropSize;
				}

				// A flagged corner always names a side on both axes, so later passes shrink at
				// least one dimension.
				horizontalAligment = GetNextHorizontalAlignment(auxPoints);
				verticalAligment = GetNextVerticalAlignment(auxPoints);
			}

			return newCropSize;
		}

		/// <summary>
		/// When both a top and a bottom corner are flagged, Top wins. With no corner flags the
		/// result is Center, which gives a zero step.
		/// </summary>
		private VerticalAlignment GetNextVerticalAlignment(RectPointEnum resizingPoint)
		{
			if (resizingPoint.HasFlag(RectPointEnum.TopLeft) || resizingPoint.HasFlag(RectPointEnum.TopRight))
			{
				return VerticalAlignment.Top;
			}

			if (resizingPoint.HasFlag(RectPointEnum.BottomRight) || resizingPoint.HasFlag(RectPointEnum.BottomLeft))
			{
				return VerticalAlignment.Bottom;
			}

			return VerticalAlignment.Center;
		}

		/// <summary>
		/// Left wins over Right in the same way; Center means no horizontal step.
		/// </summary>
		private HorizontalAlignment GetNextHorizontalAlignment(RectPointEnum resizingPoint)
		{
			if (resizingPoint.HasFlag(RectPointEnum.TopLeft) || resizingPoint.HasFlag(RectPointEnum.BottomLeft))
			{
				return HorizontalAlignment.Left;
			}

			if (resizingPoint.HasFlag(RectPointEnum.TopRight) || resizingPoint.HasFlag(RectPointEnum.BottomRight))
			{
				return HorizontalAlignment.Right;
			}

			return HorizontalAlignment.Center;
		}

		/// <summary>
		/// Walks from the original crop size toward the requested delta in tuning steps and keeps
		/// the last size and image location with no flagged corner in the out parameters. For a
		/// fixed ratio it steps both axes together and stops at the first overlap. Otherwise each
		/// axis stops on its own at its first overlap.
		/// </summary>
		private void ResizeCropFindLastNotIntersection(Matrix currentMatrix, Point cropDragDelta,
			HorizontalAlignment resizerHorizontalAlignment, VerticalAlignment resizerVerticalAlignment,
			out Size cropSizelastNotIntersection, out Point imageLocationlastNotIntersection, CropRatioEnum cropRatio,
			bool isRatioInvert, double customCropWidthToHeightRatio, Size controlSize,
			Size cropSize, Rect imageRect, System.Drawing.Size imagePixelSize, double pixelToUnitRatio)
		{
			var newImageMatrix = MatrixHelper.CopyMatrixTransform(currentMatrix);

			imageLocationlastNotIntersection = imageRect.Location;
			cropSizelastNotIntersection = cropSize;

			var imageWidthToHeightRatio = GetWidthToHeightRatio(imagePixelSize);
			// An image or crop with zero height yields NaN, so the out values stay at the starting
			// size and location.
			if (double.IsNaN(imageWidthToHeightRatio))
			{
				return;
			}

			var cropWidthToHeightRatio = GetWidthToHeightRatio(cropSize);
			if (double.IsNaN(cropWidthToHeightRatio))
			{
				return;
			}

			// Steps carry the sign of the delta, so subtracting them moves toward the target. X is
			// scaled by the coefficient for fixed ratios: at 4/3 a step is 0.667 × 0.5 wide and
			// 0.5 high.
			double tryToDecreaseWidhX = GetTuningStepX(cropDragDelta.X, cropRatio, isRatioInvert, imageWidthToHeightRatio, customCropWidthToHeightRatio);
			double tryToDecreaseWidthY = GetTuningStepY(cropDragDelta.Y);

			Point tryToDecreaseDelta = new Point(tryToDecreaseWidhX, tryToDecreaseWidthY);
			Size resizedCropSize = cropSize;
			Point cropLocation;

			Point tryToMoveImage = imageRect.Location;

			bool isNotIntersectedX = false;
			bool isNotIntersectedY = false;

			// Runs while some axis has neither reached its full delta nor hit an overlap.
			while ((!isNotIntersectedX && Math.Abs(resizedCropSize.Width - cropSize.Width) < Math.Abs(cropDragDelta.X))
				|| (!isNotIntersectedY && Math.Abs(resizedCropSize.Height - cropSize.Height) < Math.Abs(cropDragDelta.Y)))
			{
				// Both axes still short of the delta with a fixed ratio: width and height change
				// together so the ratio holds on every step.
				if ((cropRatio != CropRatioEnum.Ratio_Free) &&
					(Math.Abs(resizedCropSize.Width - cropSize.Width) < Math.Abs(cropDragDelta.X)) &&
					(Math.Abs(resizedCropSize.Height - cropSize.Height) < Math.Abs(cropDragDelta.Y)))
				{
					resizedCropSize.Width -= tryToDecreaseWidhX;
					resizedCropSize.Height -= tryToDecreaseWidthY;

					cropLocation = GetCenteredLocation(resizedCropSize, controlSize);
					//Calculate Horizontal resize delta for Image

					var deltaImage = GetDeltaImage(tryToDecreaseDelta, resizerHorizontalAlignment, resizerVerticalAlignment);
					tryToMoveImage.X -= deltaImage.X;
					tryToMoveImage.Y -= deltaImage.Y;
					// The first overlap ends the search. The out parameters still hold the
					// previous good step.
					if (GetIntersectedPoints(newImageMatrix, new Rect(cropLocation, resizedCropSize), imagePixelSize, tryToMoveImage, pixelToUnitRatio) != RectPointEnum.None)
					{

						tryToMoveImage.X = imageLocationlastNotIntersection.X;
						tryToMoveImage.Y = imageLocationlastNotIntersection.Y;

						resizedCropSize.Width = cropSizelastNotIntersection.Width;
						resizedCropSize.Height = cropSizelastNotIntersection.Height;

						return;
					}
					//save values of the last not intersection switch
					imageLocationlastNotIntersection.X = tryToMoveImage.X;
					imageLocationlastNotIntersection.Y = tryToMoveImage.Y;
					cropSizelastNotIntersection.Width = resizedCropSize.Width;
					cropSizelastNotIntersection.Height = resizedCropSize.Height;
				}
				else
				{
					// Free ratio, or one fixed-ratio axis already done: each remaining axis steps
					// alone. An overlap marks that axis finished and restores its last good
					// values.
					if (!isNotIntersectedX && Math.Abs(resizedCropSize.Width - cropSize.Width) < Math.Abs(cropDragDelta.X))
					{
						resizedCropSize.Width -= tryToDecreaseWidhX;
						cropLocation = GetCenteredLocation(resizedCropSize, controlSize);
						//Calculate Horizontal resize delta for Image

						tryToMoveImage.X -= GetDeltaImageHorizontal(resizerHorizontalAlignment, tryToDecreaseWidhX);
						
						if (GetIntersectedPoints(newImageMatrix, new Rect(cropLocation, resizedCropSize), imagePixelSize, tryToMoveImage, pixelToUnitRatio) != RectPointEnum.None)
						{
							isNotIntersectedX = true;
							tryToMoveImage.X = imageLocationlastNotIntersection.X;
							resizedCropSize.Width = cropSizelastNotIntersection.Width;
						}
						else
						{
							//save values of the last not intersection switch
							imageLocationlastNotIntersection.X = tryToMoveImage.X;
							cropSizelastNotIntersection.Width = resizedCropSize.Width;
						}
					}
					if (!isNotIntersectedY && Math.Abs(resizedCropSize.Height - cropSize.Height) < Math.Abs(cropDragDelta.Y))
					{
						resizedCropSize.Height -= tryToDecreaseWidthY;
						cropLocation = GetCenteredLocation(resizedCropSize, controlSize);
						//Calculate Resizing vertical for Image
						tryToMoveImage.Y -= GetDeltaImageVertical(resizerVerticalAlignment, tryToDecreaseWidthY);
	
						if (GetIntersectedPoints(newImageMatrix, new Rect(cropLocation, resizedCropSize), imagePixelSize, tryToMoveImage, pixelToUnitRatio) != RectPointEnum.None)
						{
							isNotIntersectedY = true;
							tryToMoveImage.Y = imageLocationlastNotIntersection.Y;
							resizedCropSize.Height = cropSizelastNotIntersection.Height;
						}
						else
						{
							//save values of the last not intersection switch
							imageLocationlastNotIntersection.Y = tryToMoveImage.Y;
							cropSizelastNotIntersection.Height = resizedCropSize.Height;
						}
					}
				}
			}
		}

		/// <summary>
		/// Grows the crop toward desiredCropSize around the current image position. The desired
		/// size is returned at once if it fits. Otherwise the crop grows step by step until a step
		/// would leave the image or the desired size is within one step. After that, the
		/// bounding-box scaling and shift are applied as in GetResizedCropSize.
		/// </summary>
		public Size TryIncreaseCropSize(Matrix currentMatrix, Size desiredCropSize, CropRatioEnum cropRatio,
			bool isRatioInvert, double customWidthToHeightRatio, Size controlSize, double angle, Size cropSize,
			Rect imageRect, System.Drawing.Size imagePixelSize, out Point newImageLocation,
			double pixelToUnitRatio, System.Drawing.Point cropLocationPx, int cropWidthPx, int cropHeightPx)
		{
			var newImageMatrix = MatrixHelper.CopyMatrixTransform(currentMatrix);

			newImageLocation = imageRect.Location;

			// Growth only: a desired size smaller on either side, or equal, returns cropSize
			// unchanged with the image location untouched.
			if (desiredCropSize.Height < cropSize.Height || desiredCropSize.Width < cropSize.Width || (desiredCropSize.Height == cropSize.Height && desiredCropSize.Width == cropSize.Width))
			{
				return cropSize;
			}
			Point cropLocation = GetCenteredLocation(desiredCropSize, controlSize);
			// This early return skips the bounding-box scaling and shift below.
			if (GetIntersectedPoints(newImageMatrix, new Rect(cropLocation, desiredCropSize), imagePixelSize, newImageLocation, pixelToUnitRatio) == RectPointEnum.None)
			{
				return desiredCropSize;
			}
			var imageWidthToHeightRatio = GetWidthToHeightRatio(imagePixelSize);
			if (double.IsNaN(imageWidthToHeightRatio))
			{
				return cropSize;
			}

			var cropWidthToHeightRatio = GetWidthToHeightRatio(cropSize);
			if (double.IsNaN(cropWidthToHeightRatio))
			{
				return cropSize;
			}
			Size newCropSize = cropSize;
			// GetTuningStep* carry the sign of their argument, so Math.Abs makes both steps
			// positive growth. For Ratio_Free the X step is 0.5.
			double tryToIncrease_X = Math.Abs(GetTuningStepX(newCropSize.Width - desiredCropSize.Width, cropRatio, isRatioInvert, imageWidthToHeightRatio, customWidthToHeightRatio));
			double tryToIncrease_Y = Math.Abs(GetTuningStepY(newCropSize.Height - desiredCropSize.Height));

			// Stops as soon as either side comes within one step of its target, so the last
			// partial step is never taken.
			while (Math.Abs(desiredCropSize.Width - newCropSize.Width) > Math.Abs(tryToIncrease_X)
				&& Math.Abs(desiredCropSize.Height - newCropSize.Height) > Math.Abs(tryToIncrease_Y))
			{
				newCropSize.Width += tryToIncrease_X;
				newCropSize.Height += tryToIncrease_Y;
				cropLocation = GetCenteredLocation(newCropSize, controlSize);
				// An overlapping step is undone, leaving the last size that fitted.
				if (GetIntersectedPoints(newImageMatrix, new Rect(cropLocation, newCropSize), imagePixelSize, newImageLocation, pixelToUnitRatio) != RectPointEnum.None)
				{
					newCropSize.Width -= tryToIncrease_X;
					newCropSize.Height -= tryToIncrease_Y;
					break;
				}
			}
			var boundingBox = GetBoundingBox(cropLocationPx, cropWidthPx, cropHeightPx, angle);
			while (NeedScaleToFit(imagePixelSize, boundingBox))
			{
				var scaledCropSize = ScaleSizeToFit(imagePixelSize, boundingBox, newCropSize);
				if (scaledCropSize == newCropSize)
				{
					break;
				}
				newCropSize = scaledCropSize;
				boundingBox = GetBoundingBox(cropLocationPx,
												ConvertScreenUnitsToPixelsForIntersected(newCropSize.Width, pixelToUnitRatio),
												ConvertScreenUnitsToPixelsForIntersected(newCropSize.Height, pixelToUnitRatio), angle);
			}
			var fit2 = GetShiftToFit(imagePixelSize, boundingBox, pixelToUnitRatio);
			newImageLocation.X += fit2.X;
			newImageLocation.Y += fit2.Y;

			return newCropSize;
		}

		/// <summary>
		/// Takes a single shrink step on each axis that would stay at or above the ratio-scaled
		/// minimum, then applies the bounding-box scaling. MoveImageResizeCropOnRotate treats an
		/// unchanged result as failure.
		/// </summary>
		private Size ResizeCropFindFirstNotIntersection(CropData cropData, System.Drawing.Size imagePixelSize,
			System.Drawing.Point cropLocationPx, int cropWidthPx, int cropHeightPx, double angle)
		{
			var cropWidthToHeightRatio = GetWidthToHeightRatio(cropData.CropSize);
			if (double.IsNaN(cropWidthToHeightRatio))
			{
				return cropData.CropSize;
			}

			double tryToDecreaseWidhX = GetTuningStepX(_defaultTuningStep, cropData.CropRatio, cropData.IsRatioInvert, cropData.ImageWidthToHeightRatio, cropData.CustomCropWidthToHeightRatio);
			double tryToDecreaseWidthY = GetTuningStepY(_defaultTuningStep);

			Size cropSize = cropData.CropSize;

			var newCropLocation = GetCenteredLocation(cropSize, cropData.ControlSize);
			var aux = GetIntersectedPoints(cropData.CurrentMatrix, new Rect(newCropLocation, cropSize), cropData.ImagePixelSize, cropData.ImageLocation, cropData.PixelToUnitRatio);

			var cropRatio = GetRatioCoefficient(cropData.CropRatio, cropData.ImageWidthToHeightRatio, cropData.CustomCropWidthToHeightRatio, cropData.IsRatioInvert);
			const double CropMinWidth = 100;
			const double CropMinHeight = 100;
			// Minimum is 100 units high and 100 × coefficient wide. At ratio 2 that is 200×100, so
			// a 201-wide crop cannot take a 1-unit step and keeps its width.
			Size cropMinSize = new Size(CropMinWidth * cropRatio, CropMinHeight);
			double newX = (cropSize.Width - tryToDecreaseWidhX >= cropMinSize.Width) ? cropSize.Width - tryToDecreaseWidhX : cropSize.Width;
			double newY = (cropSize.Height - tryToDecreaseWidthY >= cropMinSize.Height) ? cropSize.Height - tryToDecreaseWidthY : cropSize.Height;
			cropSize = new Size(newX, newY);

			newCropLocation = GetCenteredLocation(cropSize, cropData.ControlSize);
			aux = GetIntersectedPoints(cropData.CurrentMatrix, new Rect(newCropLocation, cropSize), cropData.ImagePixelSize, cropData.ImageLocation, cropData.PixelToUnitRatio);

			// The bounding box uses the caller's pixel crop at the given angle. The loop rebuilds
			// it from the shrinking size until it fits or stops changing.
			var boundingBox = GetBoundingBox(cropLocationPx, cropWidthPx, cropHeightPx, angle);
			while (NeedScaleToFit(imagePixelSize, boundingBox))
			{
				var scaledCropSize = ScaleSizeToFit(imagePixelSize, boundingBox, cropSize);
				if (scaledCropSize == cropSize)
				{
					break;
				}
				cropSize = scaledCropSize;
				boundingBox = GetBoundingBox(cropLocationPx,
					ConvertScreenUnitsToPixelsForIntersected(cropSize.Width, cropData.PixelToUnitRatio),
					ConvertScreenUnitsToPixelsForIntersected(cropSize.Height, cropData.PixelToUnitRatio), angle);
			}
			return cropSize;
		}

		/// <summary>
		/// Tests the crop as stored in cropData, centred in its control, against the image at
		/// cropData.ImageLocation.
		/// </summary>
		public RectPointEnum GetIntersectedPoints(CropData cropData)
		{
			return GetIntersectedPoints(cropData.CurrentMatrix, new Rect(GetCenteredLocation(cropData.CropSize, cropData.ControlSize), cropData.CropSize), cropData.ImagePixelSize, cropData.ImageLocation, cropData.PixelToUnitRatio);
		}

		/// <summary>
		/// Returns a flag for each crop corner that falls outside the image. Each corner is mapped
		/// from screen space through the image transform with imageLocation as offset, rounded to
		/// pixels, and tested against the rectangle (0, 0, pixel width, pixel height). None means
		/// the whole crop lies on the image.
		/// </summary>
		public RectPointEnum GetIntersectedPoints(Matrix checkMatrix, Rect newCropRect, System.Drawing.Size imagePixelSize, Point imageLocation, double pixelToUnitRatio)
		{
			// A delta of 0 tests the exact corners; a positive value would pull each test point
			// inward.
			const double delta = 0;
			var resizingPoint = RectPointEnum.None;
			var newImageMatrix = MatrixHelper.GetImageTransformMatrix(checkMatrix);

			//Check if any point of corners are outside image
			Point imageLocationTemp = new Point(0.0d, 0.0d);
			Rect imageRect = new Rect(imageLocationTemp, new Size(imagePixelSize.Width, imagePixelSize.Height));
			Point cornerPoint1 = MatrixHelper.GetTransformedPointWithOffset(newImageMatrix, GetRectPointWithDelta(newCropRect, delta, RectPointEnum.TopLeft), imageLocation);
			Point cornerPixelPoint1 = new Point(ConvertScreenUnitsToPixelsForIntersected(cornerPoint1.X, pixelToUnitRatio), ConvertScreenUnitsToPixelsForIntersected(cornerPoint1.Y, pixelToUnitRatio));

			// WPF Rect.Contains includes the boundary, so a corner mapped exactly onto the right
			// or bottom edge pixel still counts as inside.
			if (!imageRect.Contains(cornerPixelPoint1))
			{
				resizingPoint |= RectPointEnum.TopLeft;
			}

			Point cornerPoint2 = MatrixHelper.GetTransformedPointWithOffset(newImageMatrix, GetRectPointWithDelta(newCropRect, delta, RectPointEnum.TopRight), imageLocation);
			Point cornerPixelPoint2 = new Point(ConvertScreenUnitsToPixelsForIntersected(cornerPoint2.X, pixelToUnitRatio), ConvertScreenUnitsToPixelsForIntersected(cornerPoint2.Y, pixelToUnitRatio));
			if (!imageRect.Contains(cornerPixelPoint2))
			{
				resizingPoint |= RectPointEnum.TopRight;
			}

			Point cornerPoint3 = MatrixHelper.GetTransformedPointWithOffset(newImageMatrix, GetRectPointWithDelta(newCropRect, delta, RectPointEnum.BottomLeft), imageLocation);
			Point cornerPixelPoint3 = new Point(ConvertScreenUnitsToPixelsForIntersected(cornerPoint3.X, pixelToUnitRatio), ConvertScreenUnitsToPixelsForIntersected(cornerPoint3.Y, pixelToUnitRatio));
			if (!imageRect.Contains(cornerPixelPoint3))
			{
				resizingPoint |= RectPointEnum.BottomLeft;
			}

			Point cornerPoint4 = MatrixHelper.GetTransformedPointWithOffset(newImageMatrix, GetRectPointWithDelta(newCropRect, delta, RectPointEnum.BottomRight), imageLocation);
			Point cornerPixelPoint4 = new Point(ConvertScreenUnitsToPixelsForIntersected(cornerPoint4.X, pixelToUnitRatio), ConvertScreenUnitsToPixelsForIntersected(cornerPoint4.Y, pixelToUnitRatio));
			if (!imageRect.Contains(cornerPixelPoint4))
			{
				resizingPoint |= RectPointEnum.BottomRight;
			}

			return resizingPoint;
		}

		/// <summary>
		/// Width divided by height, or NaN when the height is zero or negative. Callers test for
		/// NaN to abandon a search.
		/// </summary>
		public double GetWidthToHeightRatio(System.Drawing.Size imagePixelSize)
		{
			if (imagePixelSize.Height <= 0)
			{
				return double.NaN;
			}

			return (double)imagePixelSize.Width / (double)imagePixelSize.Height;
		}

		/// <summary>
		/// The negated comparison also returns NaN for a NaN height, which a plain &lt;= 0 test
		/// would let through.
		/// </summary>
		public double GetWidthToHeightRatio(Size imageSize)
		{
			if (!(imageSize.Height > 0))
			{
				return double.NaN;
			}

			return imageSize.Width / imageSize.Height;
		}

		/// <summary>
		/// Pixels per screen unit, taken from the heights alone. For example, 3000 px shown 600
		/// units tall gives 5.
		/// </summary>
		public double GetPixelToUnitRatio(System.Drawing.Size imagePixelSize, Size imageSize)
		{
			if (!(imageSize.Height > 0))
			{
				return double.NaN;
			}

			return (double)imagePixelSize.Height / imageSize.Height;
		}

		/// <summary>
		/// Corner of rect pulled inward by delta on both axes. A value that is not a single corner
		/// gives the origin.
		/// </summary>
		private Point GetRectPointWithDelta(Rect rect, double delta, RectPointEnum point)
		{
			switch (point)
			{
				case RectPointEnum.TopLeft:
					return new Point(rect.Location.X + delta, rect.Location.Y + delta);
				case RectPointEnum.TopRight:
					return new Point(rect.Location.X + rect.Width - delta, rect.Location.Y + delta);
				case RectPointEnum.BottomLeft:
					return new Point(rect.Location.X + delta, rect.Location.Y + rect.Height - delta);
				case RectPointEnum.BottomRight:
					return new Point(rect.Location.X + rect.Width - delta, rect.Location.Y + rect.Height - delta);
				default:
					return new Point();
			}
		}

		/// <summary>
		/// Direction in which to nudge the image for one flagged corner during rotation, chosen by
		/// the angle's sign; an angle of 0 takes the non-negative branch. For example, TopLeft
		/// moves (0, −delta) for a negative angle and (−delta, 0) otherwise. When GetOppositePoints
		/// on the corner is not None, the result is (0, 0).
		/// </summary>
		private Point GetAdjustDeltaMoveOnRotate(RectPointEnum point, double angle, double delta)
		{
			var rectPoint = new Point();
			if (point.GetOppositePoints() == RectPointEnum.None)
			{
				switch (point)
				{
					case RectPointEnum.TopLeft:
						rectPoint = angle < 0 ? new Point(0, -delta) : new Point(-delta, 0);
						break;
					case RectPointEnum.TopRight:
						rectPoint = angle < 0 ? new Point(delta, 0) : new Point(0, -delta);
						break;
					case RectPointEnum.BottomLeft:
						rectPoint = angle < 0 ? new Point(-delta, 0) : new Point(0, delta);
						break;
					case RectPointEnum.BottomRight:
						rectPoint = angle < 0 ? new Point(0, delta) : new Point(delta, 0);
						break;
				}
			}
			return rectPoint;
		}

		/// <summary>
		/// Keeps the crop on the image after a rotation and writes the results into cropData. If
		/// nothing is outside, it tries to grow the crop toward maxCropSize. Otherwise it
		/// repeatedly nudges the image away from each flagged corner and, while corners remain
		/// flagged, shrinks the crop one step. Returns false when a shrink step can no longer
		/// change the size, and true once no corner is flagged.
		/// </summary>
		public bool MoveImageResizeCropOnRotate(CropData cropData, double oldAngle, double newAngle, Size maxCropSize,
			System.Drawing.Size imagePixelSize, System.Drawing.Point cropLocationPx, int cropWidthPx, int cropHeightPx)
		{
			const double minDelta = _defaultTuningStep;

			var intersectedPoints = GetIntersectedPoints(cropData);

			var auxPoints = intersectedPoints;
			// Growth is measured with oldAngle, and the image location it yields replaces
			// cropData.ImageLocation.
			if (intersectedPoints == RectPointEnum.None)
			{
				var oldImageLocation = cropData.ImageLocation;
				cropData.CropSize = TryIncreaseCropSize(cropData.CurrentMatrix, maxCropSize, cropData.CropRatio, cropData.IsRatioInvert,
				cropData.CustomCropWidthToHeightRatio, cropData.ControlSize,
				oldAngle, cropData.CropSize, new Rect(cropData.ImageLocation, cropData.ImageSize),
				cropData.ImagePixelSize, out oldImageLocation, cropData.PixelToUnitRatio,
				cropLocationPx, cropWidthPx, cropHeightPx);

				cropData.ImageLocation = oldImageLocation;
			}
			while (intersectedPoints != RectPointEnum.None)
			{
				var oldImageLocation = cropData.ImageLocation;
				var auxImageLocation = oldImageLocation;

				foreach (var point in intersectedPoints.GetSingleValues())
				{
					// With a 0.5 step, MoveImageFindFirstNotIntersection scales this to 0.05-unit
					// nudges.
					var adjustMinDelta = GetAdjustDeltaMoveOnRotate(point, newAngle, minDelta);
					auxImageLocation = MoveImageFindFirstNotIntersection(cropData, adjustMinDelta, point, auxPoints);
					intersectedPoints = GetIntersectedPoints(cropData.CurrentMatrix,
						new Rect(GetCenteredLocation(cropData.CropSize, cropData.ControlSize), cropData.CropSize), cropData.ImagePixelSize,
						auxImageLocation, cropData.PixelToUnitRatio);
					// Stops trying further corners once the crop is clear, or when
					// GetOppositePoints on the new flags is not None.
					if (intersectedPoints == RectPointEnum.None ||
						intersectedPoints.GetOppositePoints() != RectPointEnum.None)
					{
						break;
					}

					// Also stops when the corner opposite this one was already flagged on entry.
					var oppositePoint = point.GetOppositePoint();
					if (auxPoints.GetSingleValues().Contains(oppositePoint))
					{
						break;
					}
				}
				cropData.ImageLocation = auxImageLocation;
				// Moving alone did not clear the crop, so one shrink step is taken and the corners
				// are checked again.
				if (intersectedPoints != RectPointEnum.None)
				{
					var tempSize = ResizeCropFindFirstNotIntersection(cropData,
						imagePixelSize, cropLocationPx, cropWidthPx, cropHeightPx, newAngle);
					// Size unchanged means the minimum or the bounding-box loop blocked the
					// shrink, so no further progress is possible.
					if (tempSize.Height == cropData.CropSize.Height && tempSize.Width == cropData.CropSize.Width)
					{
						return false;
					}
					cropData.CropSize = tempSize;
					intersectedPoints = GetIntersectedPoints(cropData);
				}
			}
			return true;
		}

		/// <summary>
		/// Step-wise counterpart of a plain image move. It steps diagonally while both axes are
		/// unfinished and unblocked, then axis by axis once either finishes or an overlap occurs.
		/// It returns the furthest location reached with no flagged corner, or the starting
		/// location on a NaN ratio.
		/// </summary>
		private Point MoveImageFindLastNotIntersection(Matrix currentMatrix, Point imageDragDelta, CropRatioEnum cropRatio,
			bool isRatioInvert, double customCropWidthToHeightRatio, Rect cropRect, Rect imageRect, System.Drawing.Size imagePixelSize, double pixelToUnitRatio)
		{
			var newImageMatrix = MatrixHelper.CopyMatrixTransform(currentMatrix);

			var imageWidthToHeightRatio = GetWidthToHeightRatio(imagePixelSize);
			if (double.IsNaN(imageWidthToHeightRatio))
			{
				return imageRect.Location;
			}

			var cropWidthToHeightRatio = GetWidthToHeightRatio(cropRect.Size);
			if (double.IsNaN(cropWidthToHeightRatio))
			{
				return imageRect.Location;
			}

			double tryToMoveImageX = GetTuningStepX(imageDragDelta.X, cropRatio, isRatioInvert, imageWidthToHeightRatio, customCropWidthToHeightRatio);
			double tryToMoveImageY = GetTuningStepY(imageDragDelta.Y);
			Point tryToMoveImage = imageRect.Location;

			Point lastNotIntersectionLocation = imageRect.Location;
			bool isNotIntersectedX = false;
			bool isNotIntersectedY = false;
			while ((Math.Abs(tryToMoveImage.X - imageRect.X) < Math.Abs(imageDragDelta.X) && !isNotIntersectedX)
				|| (Math.Abs(tryToMoveImage.Y - imageRect.Y) < Math.Abs(imageDragDelta.Y) && !isNotIntersectedY))
			{
				// A successful diagonal step skips to the next iteration. A failed one is undone
				// and falls through to try each axis alone in the same pass.
				if (Math.Abs(tryToMoveImage.X - imageRect.X) < Math.Abs(imageDragDelta.X) && !isNotIntersectedX
					&& Math.Abs(tryToMoveImage.Y - imageRect.Y) < Math.Abs(imageDragDelta.Y) && !isNotIntersectedY)
				{
					tryToMoveImage.X += tryToMoveImageX;
					tryToMoveImage.Y += tryToMoveImageY;

					if (GetIntersectedPoints(newImageMatrix, cropRect, imagePixelSize, tryToMoveImage, pixelToUnitRatio) != RectPointEnum.None)
					{
						tryToMoveImage.X = lastNotIntersectionLocation.X;
						tryToMoveImage.Y = lastNotIntersectionLocation.Y;
					}
					else
					{
						lastNotIntersectionLocation.X = tryToMoveImage.X;
						lastNotIntersectionLocation.Y = tryToMoveImage.Y;

						continue;
					}
				}
				// An overlap on one axis blocks that axis for the rest of the search while the
				// other axis keeps going.
				if (Math.Abs(tryToMoveImage.X - imageRect.X) < Math.Abs(imageDragDelta.X) && !isNotIntersectedX)
				{
					tryToMoveImage.X += tryToMoveImageX;
					if (GetIntersectedPoints(newImageMatrix, cropRect, imagePixelSize, tryToMoveImage, pixelToUnitRatio) != RectPointEnum.None)
					{
						isNotIntersectedX = true;
						tryToMoveImage.X = lastNotIntersectionLocation.X;

					}
					else
					{
						lastNotIntersectionLocation.X = tryToMoveImage.X;
					}
				}
				if (Math.Abs(tryToMoveImage.Y - imageRect.Y) < Math.Abs(imageDragDelta.Y) && !isNotIntersectedY)
				{
					tryToMoveImage.Y += tryToMoveImageY;
					if (GetIntersectedPoints(newImageMatrix, cropRect, imagePixelSize, tryToMoveImage, pixelToUnitRatio) != RectPointEnum.None)
					{
						isNotIntersectedY = true;
						tryToMoveImage.Y = lastNotIntersectionLocation.Y;
					}
					else
					{
						lastNotIntersectionLocation.Y = tryToMoveImage.Y;
					}
				}
			}
			return lastNotIntersectionLocation;
		}

		/// <summary>
		/// Nudges the image in steps of one tenth of the tuning step along the given direction
		/// until the named corner is no longer flagged. Returns the first clear location, or the
		/// start if it was not flagged.
		/// </summary>
		private Point MoveImageFindFirstNotIntersection(CropData cropData, Point imageDragDelta, RectPointEnum point, RectPointEnum relatedPoints)
		{
			var cropWidthToHeightRatio = GetWidthToHeightRatio(cropData.CropSize);
			if (double.IsNaN(cropWidthToHeightRatio))
			{
				return cropData.ImageLocation;
			}

			const double smallDelta = 0.1;
			double tryToMoveImageX = GetTuningStepX(imageDragDelta.X, cropData.CropRatio,
				cropData.IsRatioInvert, cropData.ImageWidthToHeightRatio, cropData.CustomCropWidthToHeightRatio) * smallDelta;

			double tryToMoveImageY = GetTuningStepY(imageDragDelta.Y) * smallDelta;

			Point tryToMoveImage = cropData.ImageLocation;

			// Tests the crop at cropData.CropLocation as stored, unlike the centred rect that the
			// caller uses to re-check.
			var intersectedHappened = GetIntersectedPoints(cropData.CurrentMatrix, new Rect(cropData.CropLocation, cropData.CropSize),
				cropData.ImagePixelSize, tryToMoveImage, cropData.PixelToUnitRatio);

			// Also stops when GetOppositePoints on the flags is not None, or when the corner
			// opposite this one is among relatedPoints.
			while (intersectedHappened != RectPointEnum.None &&
				   intersectedHappened.HasFlag(point) &&
				   intersectedHappened.GetOppositePoints() == RectPointEnum.None &&
				   !relatedPoints.GetSingleValues().Contains(point.GetOppositePoint()))
			{
				tryToMoveImage.Offset(tryToMoveImageX, tryToMoveImageY);
				intersectedHappened = GetIntersectedPoints(cropData.CurrentMatrix, new Rect(cropData.CropLocation, cropData.CropSize),
				cropData.ImagePixelSize, tryToMoveImage, cropData.PixelToUnitRatio);
			}
			return tryToMoveImage;
		}

		/// <summary>
		/// Multiplier for X steps: 1 for Ratio_Free, otherwise the ratio coefficient. This keeps
		/// fixed-ratio steps in proportion, such as 16/9 wide for each 1 high.
		/// </summary>
		private double GetTuningStepXCoefficient(CropRatioEnum cropRatio, bool isRatioInvert,
			double imageWidthToHeightRatio, double cropWidthToHeightRatio)
		{
			double tuningStep = 1;

			if (cropRatio != CropRatioEnum.Ratio_Free)
			{
				tuningStep = GetRatioCoefficient(cropRatio, imageWidthToHeightRatio, cropWidthToHeightRatio, isRatioInvert);
			}

			return tuningStep;
		}

		private double GetTuningStepX(double deltaMaxX, CropRatioEnum cropRatio, bool isRatioInvert,
			double imageWidthToHeightRatio, double cropWidthToHeightRatio)
		{
			var deltaDefault = GetTuningStepDefault(deltaMaxX);
			var tuningStepMultiplier = GetTuningStepXCoefficient(cropRatio, isRatioInvert, imageWidthToHeightRatio, cropWidthToHeightRatio);

			return deltaDefault * tuningStepMultiplier;
		}

		private double GetTuningStepY(double deltaMaxY)
		{
			var deltaDefault = GetTuningStepDefault(deltaMaxY);
			return deltaDefault;
		}

		/// <summary>
		/// Returns ±0.5 with the sign of maxDelta, or 0 for 0; the size of maxDelta does not
		/// matter. NaN fails both comparisons and returns +0.5.
		/// </summary>
		public double GetTuningStepDefault(double maxDelta)
		{
			if (maxDelta == 0)
			{
				return 0;
			}

			return (maxDelta < 0) ? -_defaultTuningStep : _defaultTuningStep;
		}

		/// <summary>
		/// Half of deltaX, negated for Right, because a centred crop moves each edge by half its
		/// size change. For example, deltaX 10 gives 5 for Left and −5 for Right.
		/// </summary>
		private double GetDeltaImageHorizontal(HorizontalAlignment resizerHorizontalAlignment, double deltaX)
		{
			switch (resizerHorizontalAlignment)
			{
				case HorizontalAlignment.Left:
					return deltaX / 2;
				case HorizontalAlignment.Right:
					return -deltaX / 2;
				default:
					return 0;
			}
		}

		private double GetDeltaImageVertical(VerticalAlignment resizerVerticalAlignment, double deltaY)
		{
			switch (resizerVerticalAlignment)
			{
				case VerticalAlignment.Top:
					return deltaY / 2;
				case VerticalAlignment.Bottom:
					return -deltaY / 2;
				default:
					return 0;
			}
		}

		/// <summary>
		/// 0.5 when a Left or Right handle is active; 0 for Center or Stretch, so that axis does
		/// not shrink.
		/// </summary>
		private double GetDeltaCropHorizontal(HorizontalAlignment resizerHorizontalAlignment)
		{
			if ((resizerHorizontalAlignment == HorizontalAlignment.Left || resizerHorizontalAlignment == HorizontalAlignment.Right))
			{
				return _defaultTuningStep;
			}

			return 0;
		}

		private double GetDeltaCropVertical(VerticalAlignment resizerVerticalAlignment)
		{
			if ((resizerVerticalAlignment == VerticalAlignment.Top || resizerVerticalAlignment == VerticalAlignment.Bottom))
			{
				return _defaultTuningStep;
			}

			return 0;
		}

		/// <summary>
		/// Maps a handle's alignments to a position. Center or Stretch counts as the middle on
		/// either axis, and a middle element or a null element gives None.
		/// </summary>
		public PointPositionEnum GetElementPosition(FrameworkElement element)
		{
			if (element == null)
			{
				return PointPositionEnum.None;
			}

			switch (element.VerticalAlignment)
			{
				case VerticalAlignment.Top:
					switch (element.HorizontalAlignment)
					{
						case HorizontalAlignment.Left:
							return PointPositionEnum.TopLeft;
						case HorizontalAlignment.Right:
							return PointPositionEnum.TopRight;
						default:
							return PointPositionEnum.Top;
					}
				case VerticalAlignment.Bottom:
					switch (element.HorizontalAlignment)
					{
						case HorizontalAlignment.Left:
							return PointPositionEnum.BottomLeft;
						case HorizontalAlignment.Right:
							return PointPositionEnum.BottomRight;
						default:
							return PointPositionEnum.Bottom;
					}
				default:
					switch (element.HorizontalAlignment)
					{
						case HorizontalAlignment.Left:
							return PointPositionEnum.Left;
						case HorizontalAlignment.Right:
							return PointPositionEnum.Right;
						default:
							return PointPositionEnum.None;
					}
			}
		}

		/// <summary>
		/// For example, a crop 250 high gives 100/250 = 0.4. A height of 0 gives positive infinity.
		/// </summary>
		public double GetMinCropRatio(Size cropSize)
		{
			return _minCropScreenUnitsHeight / cropSize.Height;
		}

		/// <summary>
		/// For example, a crop 400 wide gives 400/100 = 4.
		/// </summary>
		public double GetMaxCropRatio(Size cropSize)
		{
			return cropSize.Width / _minCropScreenUnitsWidth;
		}

		/// <summary>
		/// Axis-aligned pixel bounds of the crop rotated by cropAngle about its own centre. For
		/// example, 100×50 at (0, 0) rotated 90° gives the rect (25, −25, 50, 100).
		/// </summary>
		private Rect GetBoundingBox(System.Drawing.Point cropLocationPx, int cropWidthPx, int cropHeightPx, double cropAngle)
		{
			var points = new[] { new Point(0, 0), new Point(cropWidthPx, 0), new Point(cropWidthPx, cropHeightPx), new Point(0, cropHeightPx) };
			var matrix = Matrix.Identity;
			matrix.Translate(cropLocationPx.X, cropLocationPx.Y);
			// The rotation is prepended, so it acts on the local corners before the translation to
			// cropLocationPx. The centre is therefore taken in crop-local coordinates.
			matrix.RotateAtPrepend(cropAngle, cropWidthPx / 2d, cropHeightPx / 2d);
			matrix.Transform(points);
			// Starts from the first two transformed corners, and Union grows the rect to take in
			// the other two.
			var boundingBox = new Rect(points[0], points[1]);
			boundingBox.Union(points[2]);
			boundingBox.Union(points[3]);
			return boundingBox;
		}

		/// <summary>
		/// For example, image 1000×800 px with box 1200×900 gives ratios 0.833 and 0.889. The
		/// smaller one turns a 600×450 crop into 500×375 after flooring.
		/// </summary>
		private Size ScaleSizeToFit(System.Drawing.Size imageSizePx, Rect boundingBox, Size cropUISize)
		{
			// The smaller of the two fit ratios shrinks both sides evenly, down to the 100-unit
			// minimum; the loops that call this stop when the size no longer changes.
			var ratio2 = imageSizePx.Width / boundingBox.Width;
			var ratio3 = imageSizePx.Height / boundingBox.Height;
			var ratio = ratio2 > ratio3 ? ratio3 : ratio2;
			var width = Math.Floor(cropUISize.Width * ratio);
			var height = Math.Floor(cropUISize.Height * ratio);
			cropUISize.Width = width < _minCropScreenUnitsWidth ? _minCropScreenUnitsWidth : width;
			cropUISize.Height = height < _minCropScreenUnitsHeight ? _minCropScreenUnitsHeight : height;

			return cropUISize;
		}

		/// <summary>
		/// Pixel overflow of the box beyond the image on each axis, divided by uiScale to give
		/// screen units. A box starting at X −20 with uiScale 2 gives −10. A box at X 90, 50 wide,
		/// on a 100-wide image gives +20. When the box overflows both sides of an axis, the two
		/// amounts are summed.
		/// </summary>
		private Point GetShiftToFit(System.Drawing.Size imageSizePx, Rect boundingBox, double uiScale = 1)
		{
			var shift = new Point();
			if (boundingBox.Location.X < 0)
			{
				shift.X = boundingBox.Location.X / uiScale;
			}
			if (boundingBox.Location.Y < 0)
			{
				shift.Y = boundingBox.Location.Y / uiScale;
			}
			if (boundingBox.Location.X + boundingBox.Size.Width > imageSizePx.Width)
			{
				shift.X += (boundingBox.Location.X + boundingBox.Size.Width - imageSizePx.Width) / uiScale;
			}
			if (boundingBox.Location.Y + boundingBox.Size.Height > imageSizePx.Height)
			{
				shift.Y += (boundingBox.Location.Y + boundingBox.Size.Height - imageSizePx.Height) / uiScale;
			}
			return shift;
		}

		/// <summary>
		/// True when the box is wider or taller than the image, no matter where it sits. Placement
		/// is handled by GetShiftToFit.
		/// </summary>
		private bool NeedScaleToFit(System.Drawing.Size imageSizePx, Rect boundingBox)
		{
			return boundingBox.Width > imageSizePx.Width || boundingBox.Height > imageSizePx.Height;
		}
	}
}
