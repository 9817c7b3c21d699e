/*
 * Builds the outline of a popup bubble as a PointCollection. The outline is a rectangle of
 * PopupInfo's Width and Height with a small triangular pointer on the top or bottom edge, chosen
 * by IsCornerAtTop. The pointer's position is measured leftward from the right edge by
 * CornerHorizontalOffset.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Common.MVVM.DataModels;

namespace Common.BlurPopup.Converters
{
    public class PopupInfoToPointsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var popupInfo = (PopupInfo)value;
            if (popupInfo == null)
            {
                // A null info returns null instead of a collection.
                return null;
            }
            if (popupInfo.IsCornerAtTop)
            {
                return CornerAtTop(popupInfo);
            }

            return CornerAtBottom(popupInfo);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The body starts 7 units down, leaving a strip for an 18-wide pointer whose apex touches
        /// y = 0. Example: Width 200 and CornerHorizontalOffset 30 give pointer points (170,7),
        /// (161,0) and (152,7).
        /// </summary>
        private PointCollection CornerAtTop(PopupInfo popupInfo)
        {
            return new PointCollection
            {
                new Point(0, 7),
                //Top left
                new Point(0, popupInfo.Height), //Bottom left
                new Point(popupInfo.Width, popupInfo.Height), //Bottom right
                new Point(popupInfo.Width, 7), //Top right
                new Point(popupInfo.Width - popupInfo.CornerHorizontalOffset, 7), //Corner start
                new Point(popupInfo.Width - popupInfo.CornerHorizontalOffset - 9, 0), //Corner center
                new Point(popupInfo.Width - popupInfo.CornerHorizontalOffset - 18, 7), //Corner end
                new Point(0, 7) //Top left
            };
        }

        /// <summary>
        /// The body ends 8 units above Height, and a 20-wide pointer reaches down to Height.
        /// Example: Width 200, Height 100 and offset 30 give (170,92), (160,100) and (150,92).
        /// </summary>
        private PointCollection CornerAtBottom(PopupInfo popupInfo)
        {
            return new PointCollection
            {
                new Point(0, 0),
                    //Top left
                new Point(popupInfo.Width, 0), //Top right
                new Point(popupInfo.Width, popupInfo.Height - 8), //Bottom right
                new Point(popupInfo.Width - popupInfo.CornerHorizontalOffset, popupInfo.Height - 8), //Corner start
                new Point(popupInfo.Width - popupInfo.CornerHorizontalOffset - 10, popupInfo.Height), //Corner center
                new Point(popupInfo.Width - popupInfo.CornerHorizontalOffset - 20, popupInfo.Height - 8), //Corner end
                new Point(popupInfo.Width - popupInfo.CornerHorizontalOffset - 20, popupInfo.Height - 8), //Corner end
                new Point(0, popupInfo.Height - 8), //Bottom left
                new Point(0, 0) //Top left
            };
        }
    }
}
