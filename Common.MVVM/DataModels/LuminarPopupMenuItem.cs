using System.Windows.Input;
using System.Windows.Media;

namespace Common.MVVM.DataModels
{
    /// <summary>
    /// One entry of an icon popup menu: caption, command and an icon drawn at the given size.
    /// </summary>
    public class LuminarPopupMenuItem : ObservableItem
    {
        public string Name { get; set; }

        public ICommand Command { get; set; }

        public ImageSource Image { get; set; }

        public double WidthImage { get; set; }

        public double HeightImage { get; set; }
    }
}
