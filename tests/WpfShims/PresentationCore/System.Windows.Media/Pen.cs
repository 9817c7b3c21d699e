// Test helper: stands in for WPF's Pen and Brushes under Mono.
namespace System.Windows.Media
{
    /// <summary>
    /// Made by the tested code's controls for their drawing; nothing is drawn under Mono.
    /// </summary>
    public class Pen
    {
        public Pen(Brush brush, double thickness)
        {
        }
    }

    public static class Brushes
    {
        public static SolidColorBrush White => new SolidColorBrush(Color.FromRgb(255, 255, 255));
    }
}
