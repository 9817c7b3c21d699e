using System.Windows;
using Common.MVVM;

namespace Aurora.Filters.ViewModels.Filters.CurvesHelpers
{
    /// <summary>
    /// A curve knot as drawn: X and Y are display coordinates of a unit-square point, with Y
    /// flipped because screen Y grows downward. Index is the knot's position in the curve.
    /// </summary>
    public class ObservablePoint : ObservableItem
    {
        private readonly double _displayWidth;
        private readonly double _displayHeight;
        private double _x;
        private double _y;

        public ObservablePoint(double x, double y, double displayWidth, double displayHeight)
        {
            _displayWidth = displayWidth;
            _displayHeight = displayHeight;
            _x = x * _displayWidth;
            _y = (1.0 - y) * _displayHeight;
        }

        public int Index { get; set; }

        public double X
        {
            get { return _x; }
            set
            {
                _x = value;
                RaisePropertyChanged(() => X);
            }
        }

        public double Y
        {
            get { return _y; }
            set
            {
                _y = value;
                RaisePropertyChanged(() => Y);
            }
        }

        /// <summary>
        /// Moves the marker to a unit-square point.
        /// </summary>
        public void MoveTo(Point point)
        {
            X = point.X * _displayWidth;
            Y = (1.0 - point.Y) * _displayHeight;
        }
    }
}
