/*
 * Pairs a display name with the brush used for one selectable background colour.
 */
using System.Windows.Media;

namespace Common.Infrastructure.Settings
{
    public class BackgroundColor
    {
        public string Name { get; set; }
        public SolidColorBrush Color { get; set; }

        public BackgroundColor(string name, SolidColorBrush color)
        {
            Name = name;
            Color = color;
        }
    }
}
