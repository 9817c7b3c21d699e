/*
 * Plain property bag for an image: file name, two sizes, a count of original images, exposure data
 * such as ISO, shutter, aperture, focal lengths and EV values with min and max ranges, and a color
 * depth. Nothing is computed or validated here.
 */
using System.Drawing;

namespace Common.Core.DataModels
{
    public class ImageInfo
    {
        public string FileName { get; set; }
        public Size ImageSize { get; set; }
        public Size CurrentImageSize { get; set; }
        public int OriginalImagesCount { get; set; }
        public float IsoSpeed { get; set; }
        public float ShutterSpeed { get; set; }
        public float FNumber { get; set; }
        public float FocalLength { get; set; }
        public float FocalLength35mm { get; set; }
        public float AvgEV { get; set; }
        public float MinEV { get; set; }
        public float MaxEV { get; set; }
        public float MinFocalLength { get; set; }
        public float MaxFocalLength { get; set; }
        public float MinShutter { get; set; }
        public float MaxShutter { get; set; }
        public int ColorDepth { get; set; }
    }
}
