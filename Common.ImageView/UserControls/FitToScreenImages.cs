using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Common.ImageView.UserControls
{
    /// <summary>
    /// Shows the whole image fitted to the zoom images' part grid, so in a fit it lies exactly under
    /// them: the original and the current image one over the other, each visible as the compare
    /// view model says.
    /// </summary>
    public class FitToScreenImages : UserControl
    {
        public FitToScreenImages()
        {
            var grid = new Grid { IsHitTestVisible = false };
            grid.SetBinding(WidthProperty, new Binding("ZoomImageViewModel.PartImageActualWidth"));
            grid.SetBinding(HeightProperty, new Binding("ZoomImageViewModel.PartImageActualHeight"));
            grid.Children.Add(CreateImage("OriginalImage", "CompareVisibilityViewModel.OriginalImageIsVisible"));
            grid.Children.Add(CreateImage("Image", "CompareVisibilityViewModel.ImageIsVisible"));
            Content = grid;
        }

        private static Image CreateImage(string sourcePath, string visibilityPath)
        {
            var image = new Image();
            image.SetBinding(Image.SourceProperty, new Binding(sourcePath));
            image.SetBinding(VisibilityProperty, new Binding(visibilityPath)
            {
                Converter = new BooleanToVisibilityConverter()
            });
            return image;
        }
    }
}
