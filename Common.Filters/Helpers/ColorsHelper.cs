/*
 * Converts between an RGB Color and HSL, with hue in degrees 0–360 and saturation and lightness on
 * a 0–100 scale. ConvertHSLtoRGB derives two intermediate values from lightness and saturation. It
 * then samples each channel at the hue shifted by a third of a turn, using SetColor, and rounds
 * the result to bytes with Edge. Alpha is always 255. ConvertRGBtoHSL works back from the smallest
 * and largest channels.
 */
using System;
using System.Windows.Media;

namespace Common.Filters.Helpers
{
    public static class ColorsHelper
    {
        public static Color ConvertHSLtoRGB(double hue, double saturation, double lightness)
        {
            Color rgb = new Color();
            saturation /= 100;
            lightness /= 100;
            // Zero saturation gives a gray, truncated rather than rounded. For example, lightness
            // 50 gives 0.5 * 255 = 127 in each channel.
            if (Math.Abs(saturation) < double.Epsilon) {
                rgb.R = (byte)(lightness * 255);
                rgb.G = (byte)(lightness * 255);
                rgb.B = (byte)(lightness * 255);
                rgb.A = 255;
                return rgb;
            }

            double t2;
            // t2 is the upper bound. For example, saturation 100 with lightness 50 gives t2 = 0.5
            // * 2 = 1 and t1 = 0.
            if (lightness < 0.5)
                t2 = lightness * (1 + saturation);
            else
                t2 = (lightness + saturation) - (lightness * saturation);

            double t1 = 2 * lightness - t2;

            double h = hue / 360;
            double tr = h + (1.0 / 3.0);
            double tg = h;
            double tb = h - (1.0 / 3.0);

            // SetColor receives t2 as its first argument. Tracing hue 0: red at 1/3 returns the
            // first argument (1), green at 0 and blue wrapped to 2/3 return the second argument
            // (0), giving 255, 0, 0.
            double r = SetColor(t2, t1, tr);
            double g = SetColor(t2, t1, tg);
            double b = SetColor(t2, t1, tb);
            rgb.R = Edge(r * 255);
            rgb.G = Edge(g * 255);
            rgb.B = Edge(b * 255);
            rgb.A = 255;
            return rgb;
        }
        /// <summary>
        /// Rounds to the nearest integer and caps values above 255.
        /// </summary>
        static byte Edge(double val)
        {
            int t = (int)Math.Round(val);
            if (t > 255)
                return 255;
            else
                return (byte)t;
        }

        public static ColorHSL ConvertRGBtoHSL(Color color)
        {
            ColorHSL hsl = new ColorHSL();
            double R = color.R / 255.0;
            double G = color.G / 255.0;
            double B = color.B / 255.0;

            double minColor = Math.Min(R, Math.Min(G, B));
            double maxColor = Math.Max(R, Math.Max(G, B));
            double delta = maxColor - minColor;

            // An equal minimum and maximum means a gray, so hue and saturation are 0 and lightness
            // is that channel times 100.
            if (Math.Abs(maxColor - minColor) < double.Epsilon)
            {
                hsl.Hue = 0;
                hsl.Saturation = 0;
                hsl.Lightness = maxColor * 100;
                return hsl;
            }

            hsl.Lightness = (minColor + maxColor) / 2;
            // Lightness is compared against 0.5 while still on the 0–1 scale. Both values are
            // scaled to 0–100 afterwards.
            if (hsl.Lightness < 0.5)
                hsl.Saturation = delta / (maxColor + minColor);
            else
                hsl.Saturation = delta / (2.0F - maxColor - minColor);
            hsl.Lightness *= 100;
            hsl.Saturation *= 100;
            // The checks run in sequence, so when two channels tie for maximum the later formula
            // wins. For pure blue (0, 0, 1), hue = 4 + 0 = 4, and times 60 that gives 240 degrees.
            if (Math.Abs(R - maxColor) < double.Epsilon)
                hsl.Hue = (G - B) / delta;
            if (Math.Abs(G - maxColor) < double.Epsilon)
                hsl.Hue = 2.0F + (B - R) / delta;
            if (Math.Abs(B - maxColor) < double.Epsilon)
                hsl.Hue = 4.0F + (R - G) / delta;
            hsl.Hue *= 60;
            // A red-dominant color with blue above green gives a negative sector value, which is
            // wrapped into 0–360 here.
            if (hsl.Hue < 0)
                hsl.Hue += 360;

            return hsl;
        }

        /// <summary>
        /// t3 is first wrapped into 0–1. The result then ramps from the second argument to the
        /// first over the first sixth, holds the first up to one half, ramps back down until two
        /// thirds, and is the second argument after that.
        /// </summary>
        static double SetColor(double t1, double t2, double t3)
        {
            if (t3 < 0) t3++;
            if (t3 > 1) t3--;
            double result;
            if (6 * t3 < 1)
                result = t2 + (t1 - t2) * 6 * t3;
            else if (2 * t3 < 1)
                result = t1;
            else if (3 * t3 < 2)
                result = t2 + (t1 - t2) * (2.0 / 3.0 - t3) * 6;
            else
                result = t2;
            return result;
        }
    }
}
