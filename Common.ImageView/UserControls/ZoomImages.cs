using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Common.ImageView.UserControls
{
    /// <summary>
    /// Shows the zoomed part of the image (original and current, one over the other) in a viewbox
    /// named "ZoomViewbox", which the brush view model looks up to turn mouse positions into image
    /// positions.
    /// </summary>
    public class ZoomImages : UserControl
    {
        private readonly Viewbox _zoomViewbox;

        public ZoomImages()
        {
            var imagesGrid = new Grid();
            imagesGrid.SetBinding(WidthProperty, new Binding("ZoomImageViewModel.PartImageActualWidth"));
            imagesGrid.SetBinding(HeightProperty, new Binding("ZoomImageViewModel.PartImageActualHeight"));
            imagesGrid.Children.Add(CreateImage("ZoomImageViewModel.PartOriginalImage"));
            imagesGrid.Children.Add(CreateImage("ZoomImageViewModel.PartImage"));

            // Centred and not scaled, so the part grid is shown at the image state's scale (a fit
            // keeps its bands) and the viewbox's own size is the size of the image on screen.
            _zoomViewbox = new Viewbox
            {
                Name = "ZoomViewbox",
                Stretch = Stretch.None,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                IsHitTestVisible = false,
                Child = imagesGrid
            };
            Content = _zoomViewbox;
        }

        /// <summary>
        /// Width of the image as shown on screen.
        /// </summary>
        public double ImageWidth => _zoomViewbox.ActualWidth;

        /// <summary>
        /// Height of the image as shown on screen.
        /// </summary>
        public double ImageHeight => _zoomViewbox.ActualHeight;

        private static Image CreateImage(string sourcePath)
        {
            var image = new Image();
            image.SetBinding(Image.SourceProperty, new Binding(sourcePath));
            // The images are hidden while the part is out of date; the viewbox keeps its size, so
            // positions can still be taken from it.
            image.SetBinding(VisibilityProperty, new Binding("ZoomImageViewModel.IsZoomImagesVisible")
            {
                Converter = new BooleanToVisibilityConverter()
            });
            return image;
        }
    }
}
