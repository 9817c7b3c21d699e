/*
 * Computes target pixel sizes that fit an image inside a bounding box, keeping its aspect ratio
 * and never enlarging it. Each public method picks a box and hands it to GetActualImageSize. The
 * box may be the monitor-limited defaults, a caller's grid, a fixed fit-to-screen size, or a
 * reduced preview box. A zero width or height in the box means that axis is unconstrained.
 */
using System;
using System.Drawing;

namespace Common.Infrastructure.Common
{
	public class ImageResizing
	{
		private const int MaxHeight = 2000;
		private const int MaxWidth = 2000;
		private const int FitToScreenSize = 1500;
		private const int LowMaxSize = 1700;
		private const int LowMinSize = 200;
		private const double LowPartOfImage = 0.75;

		private int _maxImageHeight;
		private int _maxImageWidth;
			 
		/// <summary>
		/// Reads MonitorInfo.MaxSize once, so it must be set beforehand. If it is still zero, both
		/// limits are 0 and GetMaxPossibleImageSize returns images unchanged.
		/// </summary>
		public ImageResizing()
		{
			_maxImageWidth = Math.Min(MonitorInfo.MaxSize.Width, MaxWidth);
			_maxImageHeight = Math.Min(MonitorInfo.MaxSize.Height, MaxHeight);
		}
		
		public Size GetMaxPossibleImageSize(Size imageSize)
		{
			return GetActualImageSize(imageSize, _maxImageWidth, _maxImageHeight);
		}

		public Size GetMaxPossibleImageSize(Size imageSize, int gridWidth, int gridHeight)
		{
			return GetActualImageSize(imageSize, gridWidth, gridHeight);
		}

		public Size GetFitToScreenImageSize(Size imageSize)
		{
			return GetActualImageSize(imageSize, FitToScreenSize, FitToScreenSize);
		}

		public Size GetLowImageSize(Size imageSize, int gridWidth, int gridHeight)
		{
			Size lowMaxSize = GetLowMaxSize(imageSize, gridWidth, gridHeight);
			return GetActualImageSize(imageSize, lowMaxSize.Width, lowMaxSize.Height);
		}

		public Size GetMaxImageSize(Size imageSize, int maxImageWidth, int maxImageHeight)
		{
			return GetActualImageSize(imageSize, maxImageWidth, maxImageHeight);
		}

		/// <summary>
		/// Clamps the grid to the image and takes 75% of each side, capped at 1700, but only when
		/// both sides exceed 200; otherwise the clamped size is used as it is. A 3000x2000 image in
		/// a 1920x1080 grid gives a 1440x810 box.
		/// </summary>
		private Size GetLowMaxSize(Size imageSize, int gridWidth, int gridHeight)
		{
			var newWidth = imageSize.Width < gridWidth ? imageSize.Width : gridWidth;
			var lowWidthMax = (int)Math.Round(newWidth * LowPartOfImage);
			var newHeight = imageSize.Height < gridHeight ? imageSize.Height : gridHeight;
			var lowHeightMax = (int)Math.Round(newHeight * LowPartOfImage);

			if (lowWidthMax > LowMinSize && lowHeightMax > LowMinSize)
			{
				newWidth = lowWidthMax > LowMaxSize ? LowMaxSize : lowWidthMax;
				newHeight = lowHeightMax > LowMaxSize ? LowMaxSize : lowHeightMax;
			}
			return new Size(newWidth, newHeight);
		}

		private Size GetActualImageSize(Size imageSize, int maxImageWidth, int maxImageHeight)
		{
			if (maxImageWidth == 0 && maxImageHeight == 0)
			{
				return imageSize;
			}

			var imageRatio = (double)imageSize.Width / (double)imageSize.Height;

			if (maxImageWidth == 0)
			{
				if (imageSize.Height < maxImageHeight)
				{
					return imageSize;
				}
				return new Size((int)Math.Round(maxImageHeight * imageRatio), maxImageHeight);
			}

			if (maxImageHeight == 0)
			{
				if (imageSize.Width < maxImageWidth)
				{
					return imageSize;
				}
				return new Size(maxImageWidth, (int)Math.Round(maxImageWidth / imageRatio));
			}

			// For landscape images, the height is the smaller of the box height and the height
			// implied by the capped width. 3000x2000 in a 1440x810 box gives wUntilMax 960 and h
			// 810, so the result is 1215x810.
			if (imageRatio >= 1)
			{
				var wUntilMax = Math.Min(maxImageWidth, imageSize.Width) / imageRatio;
				var h = Math.Min(maxImageHeight, wUntilMax);
				return new Size((int)Math.Round(h * imageRatio), (int)Math.Round(h));

			}
			var hUntilMax = Math.Min(maxImageHeight, imageSize.Height) * imageRatio;
			var w = Math.Min(maxImageWidth, hUntilMax);
			return new Size((int)Math.Round(w), (int)Math.Round(w / imageRatio));
		}
	}
}
