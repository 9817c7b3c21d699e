using System.Windows.Media;

namespace Common.MVVM.DataModels
{
    /// <summary>
    /// An icon popup menu entry with its own icons for the hovered and the selected state.
    /// </summary>
    public class AuroraPopupMenuItem : LuminarPopupMenuItem
    {
        public ImageSource ImageOver { get; set; }

        public ImageSource ImageSelected { get; set; }
    }
}
