/*
 * Pairs a layer ID with a mask bitmap; both are stored as passed, with no null check on the
 * bitmap.
 */
using System.Windows.Media.Imaging;

namespace Common.Core.DataModels.Parameters
{
    public class MaskChangedParameters
    {
        public uint IdLayer { get; set; }
        public BitmapSource Image { get; set; }

        public MaskChangedParameters(uint idLayer, BitmapSource image)
        {
            IdLayer = idLayer;
            Image = image;
        }
    }
}
