/*
 * Carries processing rectangles, a size and mode flags such as crop, preview quality, cache and
 * export.
 */
using System.Drawing;

namespace CyraTo
{
	public class ImageProcessorSettingsWrapper
	{
		public Rectangle ProcessingROI;

		public Rectangle FinalRect;

		public System.Drawing.Size ProcessingSize;

		public bool IsApplyCrop;

		public bool IsPreviewQuality;

		public bool IsUseCache;

		public bool IsExportMode;

		public bool IsLensCorrectionPreview;
	}
}
