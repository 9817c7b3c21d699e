using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Localizer.Helpers;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Prints an image on one page through the system print dialog, scaled down to fit the
    /// printable area and centred; nothing is printed when the user cancels.
    /// </summary>
    public static class PrintHelper
    {
        public static void Print(BitmapSource image)
        {
            if (image == null)
            {
                return;
            }

            var dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            double pageWidth = dialog.PrintableAreaWidth;
            double pageHeight = dialog.PrintableAreaHeight;
            // Only shrinks: an image smaller than the page prints at its own size.
            double scale = System.Math.Min(1.0, System.Math.Min(pageWidth / image.Width, pageHeight / image.Height));
            double width = image.Width * scale;
            double height = image.Height * scale;

            var visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.DrawImage(image, new Rect((pageWidth - width) / 2, (pageHeight - height) / 2, width, height));
            }

            dialog.PrintVisual(visual, "Image".Translate());
        }
    }
}
