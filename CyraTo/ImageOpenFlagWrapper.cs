/*
 * Each member holds its own single bit, bits 0 through 19, so options combine with a bitwise or
 * and are tested with HasFlag or a mask.
 */
using System;

namespace CyraTo
{
	/// <summary>
	/// Options for opening an image; MiplImageReader passes them to the native reader.
	/// </summary>
	[Flags]
	public enum ImageOpenFlagWrapper
	{
		/// <summary>
		/// Decode | Preview is 1 + 4 = 5; no member is 0, so 0 means no option.
		/// </summary>
		Decode = 1 << 0,
		RawMetadataLoad = 1 << 1,
		Preview = 1 << 2,
		RawDevelopApply = 1 << 3,
		FastRawPreview = 1 << 4,
		RunNoisReduction = 1 << 5,
		FitOn2Gpu = 1 << 6,
		ExtraMetadata = 1 << 7,
		ExtraMetadataExif = 1 << 8,
		SelectiveDemosaicAndColorSpace = 1 << 9,
		ImageOpenFlagWrapperSizeLimit = 1 << 10,
		ImageOpenFlagWrapperAutoPreviewOrientation = 1 << 11,
		ICNM_FORCE_FORMAT_ARGB = 1 << 12,
		ICNM_GEN_THUMBNAIL = 1 << 13,
		ICNM_FORCE_3_CH = 1 << 14,
		ICNM_RAW_CS_INIT_IGNORE_TIFF = 1 << 15,
		ICNM_APPLY_RAW_PROCESSING = 1 << 16,
		OPEN_HDR_SKIP_DENOISE = 1 << 17,
		OPEN_HDR_RAW = 1 << 18,
		OPEN_HDR_ORIENT = 1 << 19
	}
}
