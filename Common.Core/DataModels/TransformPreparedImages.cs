/*
 * Holds a foreground layer with its foreground bitmap and a background bitmap; all three are
 * settable and start null.
 */
using Common.Core.Interfaces;
using System.Windows.Media.Imaging;
using Common.Core.Models;


namespace Common.Core.DataModels
{
    public class TransformPreparedImages
    {
        public ILayer ForegroundImageLayer { get; set; }
        public BitmapSource ForegroundImage { get; set; }
        public BitmapSource BackgroundImage { get; set; }
    }
}
