/*
 * Holds one bracketed image's path, EV label, preview bitmap and whether that preview has loaded.
 */
namespace Aurora.HDRSelectDialog.DataModels
{
    using System.Windows.Media.Imaging;

    public class HDRImage
    {
        public BitmapSource Image { get; set; }
        public string Path { get; set; }
        public string EV { get; set; }
        public bool IsLoaded { get; set; }
    }
}
