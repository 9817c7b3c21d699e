using System.Drawing;
using System.Windows.Media.Imaging;

namespace CyraTo
{
	public partial class MiplImageHistogram
	{
		public unsafe MiplImageHistogram()
		{
			_imageHistogram = new ImageHistogramHandle(MiplNative.CreateHistogram());
			_histogramColors = new HistogramColorsHandle(MiplNative.CreateHistogramColors());
		}

		public unsafe void setRed(Color color)
		{
			MiplNative.SetHistogramColor(_histogramColors.op_MemberSelection(), 0, color);
		}

		public unsafe void setGreen(Color color)
		{
			MiplNative.SetHistogramColor(_histogramColors.op_MemberSelection(), 1, color);
		}

		public unsafe void setBlue(Color color)
		{
			MiplNative.SetHistogramColor(_histogramColors.op_MemberSelection(), 2, color);
		}

		public unsafe void setLuminance(Color color)
		{
			MiplNative.SetHistogramColor(_histogramColors.op_MemberSelection(), 3, color);
		}

		public unsafe void setCurves(Color color)
		{
			MiplNative.SetHistogramColor(_histogramColors.op_MemberSelection(), 4, color);
		}

		public unsafe void setBackground(Color color)
		{
			MiplNative.SetHistogramColor(_histogramColors.op_MemberSelection(), 5, color);
		}

		/// <summary>
		/// Counts the levels of the image's pixels for the GetImageHistogramC drawings.
		/// </summary>
		public unsafe void CalculateHistogram(MiplImage image)
		{
			MiplNative.CalculateHistogram(_imageHistogram.op_MemberSelection(), image.GetNativeData());
		}

		/// <summary>
		/// Draws the histogram of the channels that histogramType names (the flags of
		/// Common.Infrastructure.Enums.HistogramEnum: 1 red, 2 green, 4 blue, 8 luminance, 16 the
		/// luminance under a mix, 32 the three colour curves), in the curves colour when asked.
		/// </summary>
		public unsafe BitmapSource GetImageHistogramC(int histogramType, Size size, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isUseCurvesColor)
		{
			int width = System.Math.Max(size.Width, 1);
			int height = System.Math.Max(size.Height, 1);
			byte[] pixels = MiplNative.DrawHistogram(_imageHistogram.op_MemberSelection(), _histogramColors.op_MemberSelection(), histogramType, width, height, isUseCurvesColor);
			fixed (byte* bytes = pixels)
			{
				return new ConvertImageHelper().ConvertImage((global::mipl.Rgb24Pixel*)bytes, width, height, 96, 96);
			}
		}
	}
}
