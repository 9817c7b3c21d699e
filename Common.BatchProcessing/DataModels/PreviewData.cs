using System.Windows.Media.Imaging;

namespace Common.BatchProcessing.DataModels
{
    /// <summary>
    /// Preview image read for the batch image list
    /// </summary>
    public class PreviewData
    {
        public BitmapSource Image { get; set; }

        public bool IsRaw { get; set; }
    }
}
