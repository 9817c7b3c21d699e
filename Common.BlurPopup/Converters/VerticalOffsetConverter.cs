/*
 * Converts a PopupInfo into the popup's top position. It finds the named element and "MainGrid" in
 * the main window, takes the named element's top-left corner in MainGrid coordinates, and
 * subtracts the info's vertical offset.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Common.MVVM.DataModels;
using Common.MVVM.Helper;

namespace Common.BlurPopup.Converters
{
    public class VerticalOffsetConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var popupInfo = (PopupInfo)value;
            // A null info yields 0.
            if (popupInfo == null)
                return 0d;

            var sourceElement =
                UIHelper.FindChild(Application.Current.MainWindow, popupInfo.UIElementName) as FrameworkElement;
            var destinationElement = UIHelper.FindChild(Application.Current.MainWindow, "MainGrid") as FrameworkElement;

            // If either element isn't found in the main window, the result is 0 rather than an
            // error.
            if (destinationElement == null || sourceElement == null)
                return 0d;

            var sourcePoint = new Point();
            // Translating the origin (0,0) gives where the element's top-left corner sits inside
            // MainGrid.
            var destinationElementPoint = sourceElement.TranslatePoint(sourcePoint, destinationElement);

            // Example: an element at Y = 80 in MainGrid with VerticalOffset 30 gives 50.
            return destinationElementPoint.Y - popupInfo.VerticalOffset;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
