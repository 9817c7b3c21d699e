/*
 * Renders the histograms of an image as frozen WPF bitmaps through the native MiplImageHistogram.
 * The constructor sets the channel, luminance and curves colours plus the caller's background
 * through chained setters, each returning the wrapper, and fixes the output size.
 * GenerateHistograms first calculates the histogram data for an image and then renders nine
 * bitmaps from that data, so the calculation must come before any rendering.
 */
using System.Drawing;
using CyraTo;
using Common.Infrastructure.Enums;
using Common.Core.DataModels;

namespace Common.Core.MiplModels
{
    public class HistogramWrapper
    {
        /// <summary>
        /// Native histogram object shared by every call; it holds both the colours and the data
        /// from the latest calculation.
        /// </summary>
        private MiplImageHistogram _miplImageHistogram;
        private readonly Size _histogramSize;

        public HistogramWrapper(Color background)
        {
            _miplImageHistogram = new MiplImageHistogram();
            // The colours set here can be changed later by calling the same public setters, which
            // return this so the calls can be chained.
            RedColor(Color.FromArgb(255, 0, 0)).GreenColor(Color.FromArgb(1, 255, 2)).BlueColor(Color.FromArgb(21, 0, 255)).LuminanceColor(Color.FromArgb(190, 190, 190)).CurvesColor(Color.FromArgb(91, 91, 91)).BackgroundColor(background);
            // Every rendered histogram uses this 256 by 74 pixel size.
            _histogramSize = new Size(256, 74);
        }

        /// <summary>
        /// Sets the red color.
        /// </summary>
        /// <param name="color">The color.</param>
        public HistogramWrapper RedColor(Color color)
        {
            _miplImageHistogram.setRed(color);
            return this;
        }

        /// <summary>
        /// Sets the green color.
        /// </summary>
        /// <param name="color">The color.</param>
        public HistogramWrapper GreenColor(Color color)
        {
            _miplImageHistogram.setGreen(color);
            return this;
        }

        /// <summary>
        /// Sets the blue color.
        /// </summary>
        /// <param name="color">The color.</param>
        public HistogramWrapper BlueColor(Color color)
        {
            _miplImageHistogram.setBlue(color);
            return this;
        }

        /// <summary>
        /// Sets the luminance color.
        /// </summary>
        /// <param name="color">The color.</param>
        public HistogramWrapper LuminanceColor(Color color)
        {
            _miplImageHistogram.setLuminance(color);
            return this;
        }

        /// <summary>
        /// Sets the curves color.
        /// </summary>
        /// <param name="color">The color.</param>
        public HistogramWrapper CurvesColor(Color color)
        {
            _miplImageHistogram.setCurves(color);
            return this;
        }

        /// <summary>
        /// Sets the color of the background.
        /// </summary>
        /// <param name="color">The color.</param>
        public HistogramWrapper BackgroundColor(Color color)
        {
            _miplImageHistogram.setBackground(color);
            return this;
        }

        /// <summary>
        /// Generates the histograms.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns></returns>
        public HistogramImages GenerateHistograms(MiplImage image)
        {
            // Each step runs inside its own MiplScopeProfiler, which is disposed when the step
            // ends, so the calculation and the rendering are timed separately.
            using (var scope1 = new MiplScopeProfiler("CalculateHistogram"))
                CalculateHistogram(image);

            HistogramImages histogramImages = null;
            using (var scope2 = new MiplScopeProfiler("LoadHistogramImages"))

                histogramImages = LoadHistogramImages();

            return histogramImages;
        }

        private void CalculateHistogram(MiplImage image)
        {
            _miplImageHistogram.CalculateHistogram(image);
        }

        private HistogramImages LoadHistogramImages()
        {
            // Four plain channel images, the same four drawn with the curves colour flag set, and
            // one CurveMix image, all rendered from the last calculated data.
            return new HistogramImages
            {
                HistogramRed = GetImageHistogram(HistogramEnum.Red, _histogramSize),
                HistogramBlue = GetImageHistogram(HistogramEnum.Blue, _histogramSize),
                HistogramGreen = GetImageHistogram(HistogramEnum.Green, _histogramSize),
                HistogramGray = GetImageHistogram(HistogramEnum.Gray, _histogramSize),
                HistogramCurvesRed = GetImageHistogram(HistogramEnum.Red, _histogramSize, true),
                HistogramCurvesBlue = GetImageHistogram(HistogramEnum.Blue, _histogramSize, true),
                HistogramCurvesGreen = GetImageHistogram(HistogramEnum.Green, _histogramSize, true),
                HistogramCurvesGray = GetImageHistogram(HistogramEnum.Gray, _histogramSize, true),
                HistogramMix = GetImageHistogram(HistogramEnum.CurveMix, _histogramSize)
            };
        }

        private System.Windows.Media.Imaging.BitmapSource GetImageHistogram(HistogramEnum histogramType, Size histogramSize, bool isUseCurvesColor = false)
        {
            // The enum value is passed to the native call as an int; freezing the bitmap when
            // possible makes it read-only so it can be used across threads.
            var histogram = _miplImageHistogram.GetImageHistogramC((int)histogramType, histogramSize, isUseCurvesColor);
            if (histogram.CanFreeze)
            {
                histogram.Freeze();
            }
            return histogram;
        }

    }
}
