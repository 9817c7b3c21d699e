using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Common.Infrastructure.Settings;

namespace Common.Styles.UserControls
{
    /// <summary>
    /// Popup that lets the user pick the background colour of the image area. It opens at the mouse
    /// while the DataContext's BackgroundColorViewModel.IsPopupVisible is true; a pick is stored
    /// through CommonSettings, which announces it to the image views.
    /// </summary>
    public class PopupBackgroundColor : UserControl
    {
        private static readonly Color[] BackgroundColors =
        {
            Colors.Black,
            Color.FromRgb(0x2B, 0x2B, 0x2B),
            Colors.Gray,
            Colors.White
        };

        private readonly Popup _popup;

        public PopupBackgroundColor()
        {
            var colorsPanel = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (var color in BackgroundColors)
            {
                var button = new Button
                {
                    Width = 24,
                    Height = 24,
                    Background = new SolidColorBrush(color),
                    Tag = color
                };
                button.Click += OnColorButtonClick;
                colorsPanel.Children.Add(button);
            }

            _popup = new Popup
            {
                Placement = PlacementMode.MousePoint,
                StaysOpen = false,
                Child = new Border { Background = Brushes.White, Child = colorsPanel }
            };
            _popup.SetBinding(Popup.IsOpenProperty, new Binding("BackgroundColorViewModel.IsPopupVisible")
            {
                Mode = BindingMode.TwoWay
            });

            Content = _popup;
        }

        private void OnColorButtonClick(object sender, RoutedEventArgs e)
        {
            var color = (Color)((Button)sender).Tag;
            CommonSettings.Instance.SelectBackgroundColor(new SolidColorBrush(color));
            _popup.IsOpen = false;
        }
    }
}
