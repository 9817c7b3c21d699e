using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Aurora.Filters.Models.Effects;
using Aurora.Filters.ViewModels.Filters.CurvesHelpers;
using Common.Core.Interfaces;
using Common.Filters.Helpers;
using Common.Infrastructure.Enums;
using Common.MVVM;
using Prism.Commands;

namespace Aurora.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// Tone-curve editor state. Knots are kept in the unit square and scaled to the display size
    /// only when drawn. Model data layout: [power, x0, y0, x1, y1, ...].
    /// </summary>
    public class CurveDataViewModel : ObservableItem
    {
        protected OptionalDataModel _model;

        protected CurveDataModel _data;

        private double _gray = 0.5;
        private double _black;
        private double _white = 1.0;

        private uint _parentID;

        private double _displayWidth;
        private double _displayHeight;
        private int _draggingKnotIndex = -1;

        private Point _startPoint;
        private PathSegmentCollection _lineSegments;
        public Color Color { get; private set; }
        public HistogramEnum HistogramType { get; private set; }
        private ObservableCollection<ObservablePoint> _visiblePoints;

        public ObservableCollection<ObservablePoint> VisiblePoints
        {
            get { return _visiblePoints; }
            set
            {
                _visiblePoints = value;
                RaisePropertyChanged(() => VisiblePoints);
            }
        }

        public double Gray
        {
            get { return _gray; }
            set
            {
                // The setter does not store _gray itself. The field follows through _data's
                // PowerChanged event (OnPowerChanged), and the same holds for Black and White.
                _data.SetPowerAdjuster(value);

                Update();
                RenderCurve();
            }
        }
        public double Black
        {
            get { return _black; }
            set
            {
                _data.SetBlackAdjuster(value);
                Update();
                RenderCurve();
            }
        }
        public double White
        {
            get { return _white; }
            set
            {
                _data.SetWhiteAdjuster(value);
                Update();
                RenderCurve();
            }
        }

        public Point StartPoint
        {
            get { return _startPoint; }
            set
            {
                _startPoint = value;
                RaisePropertyChanged(() => StartPoint);
            }
        }

        public PathSegmentCollection LineSegments
        {
            get { return _lineSegments; }
            set
            {
                _lineSegments = value;
                RaisePropertyChanged(() => LineSegments);
            }
        }

        private bool _isChanged;
        public bool IsChanged
        {
            get { return _isChanged; }
            private set
            {
                _isChanged = value;
                RaisePropertyChanged(() => IsChanged);
            }
        }

        public DelegateCommand<Point?> ContainerMouseMoveCommand { get; set; }
        public DelegateCommand<Point?> ContainerMouseDownCommand { get; set; }

        public DelegateCommand<Point?> KnotMouseDownCommand { get; set; }
        public DelegateCommand<Point?> KnotMouseUpCommand { get; set; }

        public DelegateCommand<Point?> KnotMouseDoubleClickCommand { get; set; }

        public CurveDataViewModel(OptionalDataModel model, Color color, HistogramEnum histogramType,
            double displayWidth, double displayHeight)
        {
            _model = model;
            _data = new CurveDataModel();
            // Subscribed before ReadDataFromModel so that adjuster changes made while loading
            // already reach the backing fields.
            _data.MinXChanged += OnMinXChanged;
            _data.MaxXChanged += OnMaxXChanged;
            _data.PowerChanged += OnPowerChanged;
            Color = color;

            _displayWidth = displayWidth;
            _displayHeight = displayHeight;
            _parentID = ((ILayout)model.ParentFilter.GetDTO()).ID;
            HistogramType = histogramType;

            ContainerMouseMoveCommand = new DelegateCommand<Point?>(ContainerMouseMoveCommandExecute);
            ContainerMouseDownCommand = new DelegateCommand<Point?>(ContainerMouseDownCommandExecute);

            KnotMouseDownCommand = new DelegateCommand<Point?>(KnotMouseDownCommandExecute);
            KnotMouseUpCommand = new DelegateCommand<Point?>(KnotMouseUpCommandExecute);
            KnotMouseDoubleClickCommand = new DelegateCommand<Point?>(KnotMouseDoubleClickCommandExecute);


            _model.OptionalDataChanged += () => NotifyValueChanged();

            _model.OptionalDataReset += () => NotifyValueReset();

            ReadDataFromModel();
        }

        /// <summary>
        /// These handlers are the only place the Gray, Black and White backing fields take values
        /// from _data, and they raise the change notifications.
        /// </summary>
        private void OnMinXChanged(double newX)
        {
            _black = newX;
            RaisePropertyChanged(() => Black);
        }

        private void OnMaxXChanged(double newX)
        {
            _white = newX;
            RaisePropertyChanged(() => White);
        }

        private void OnPowerChanged(double power)
        {
            _gray = power;
            RaisePropertyChanged(() => Gray);
        }

        /// <summary>
        /// RenderCurve ends with SetIsChanged, so IsChanged is forced to false afterwards;
        /// reversing the two lines would leave the computed value instead.
        /// </summary>
        private void SetDefaultValues()
        {
            _data.SetDefault();
            _gray = _data.Power;
            _black = 0.0;
            _white= 1.0;
            RaisePropertyChanged(() => Gray);
            RaisePropertyChanged(() => Black);
            RaisePropertyChanged(() => White);
            RenderCurve();
            
            IsChanged = false;
        }

        private void SetIsChanged()
        {
            IsChanged = _data.IsChanged();
        }

        private void ReadDataFromModel()
        {
            List<float> optionalData = _model.OptionalData as List<float>;

            // Five floats is the smallest valid record: power plus two knots (1 + 2*2). Anything
            // shorter falls back to the default curve.
            if (optionalData == null || optionalData.Count < 5)
            {
                SetDefaultValues();
                RenderCurve();
                return;
            }

            float power = optionalData[0];

            List<Point> newPoints = new List<Point>();

            // Reads X,Y pairs starting after the power value. The bound keeps i + 1 in range, so a
            // trailing unpaired value is dropped: 6 values give knots from indices 1-2 and 3-4,
            // and index 5 is ignored.
            for (int i = 1; i < optionalData.Count - 1; i += 2)
            {
                Point point = new Point(optionalData[i], optionalData[i + 1]);
                // Clamped to [0, 1] because knots live in the unit square that MapPointToContainer
                // scales.
                point.X = Math.Max(0, Math.Min(point.X, 1));
                point.Y = Math.Max(0, Math.Min(point.Y, 1));
                newPoints.Add(point);
            }

            // When power and knots match the current state, nothing is re-rendered or written.
            if (_data.Knots != null && power == _gray && _data.Knots.Count == newPoints.Count && AreEqual(_data.Knots, newPoints))
                return;

            _data.Knots = newPoints;
            // Updates the Black and White fields from the first and last knot without raising
            // change notifications.
            SetWhiteBlack();
            // The Gray setter also runs Update, which renders, writes back to the model and
            // commits. Otherwise only the curve is redrawn.
            if (power != _gray)
            {
                Gray = power;
                SetIsChanged();
            }
            else
            {
                RenderCurve();
            }
        }

        /// <summary>
        /// Needs at least two knots; with fewer, Black and White keep their previous values.
        /// </summary>
        private void SetWhiteBlack()
        {
            if (_data.Knots == null)
                return;

            if (_data.Knots.Count <= 1)
                return;

            _black = _data.Knots[0].X;
            _white = _data.Knots[_data.Knots.Count - 1].X;
        }

        /// <summary>
        /// Writes the same layout ReadDataFromModel parses: power first, then X,Y per knot, as
        /// floats.
        /// </summary>
        private void WriteDataToModel(bool updateViewModel = false)
        {
            List<float> optionalData = new List<float>();
            optionalData.Add((float)_gray);
            foreach (Point point in _data.Knots)
            {
                optionalData.Add((float)point.X);
                optionalData.Add((float)point.Y);
            }

            if (updateViewModel)
                _model.OptionalData = optionalData;
            else
                _model.UpdateOptionalDataWithoutRaisingEvent(optionalData);
        }

        #region Data Change Methods

        private void NotifyValueReset()
        {
            SetDefaultValues();
        }

        private void NotifyValueChanged()
        {
            ReadDataFromModel();
        }

        #endregion

        /// <summary>
        /// Rebuilds every knot marker, with Index set to its position in Knots, and the whole
        /// polyline. Requires Knots to be non-null and the spline to return at least one point.
        /// </summary>
        private void RenderCurve()
        {
            ObservableCollection<ObservablePoint> newVisiblePoints = new ObservableCollection<ObservablePoint>();
            int i = 0;
            foreach (Point p in _data.Knots)
            {
                ObservablePoint observablePoint = new ObservablePoint(p.X, p.Y, _displayWidth, _displayHeight);
                observablePoint.Index = i++;
                newVisiblePoints.Add(observablePoint);
            }

            VisiblePoints = newVisiblePoints;

            List<Point> splinePoints = CalculateSpline(_data.Knots, _data.Bend);

            LineSegments = GetPolyLineSegments(splinePoints);

            StartPoint = MapPointToContainer(splinePoints[0]);
            SetIsChanged();
        }

        /// <summary>
        /// Moves only one existing marker, so VisiblePoints must still match Knots one-to-one.
        /// StartPoint changes only when the first knot moves.
        /// </summary>
        private void RenderKnotAtIndex(int index)
        {
            Point point = _data.Knots[index];
            VisiblePoints[index].MoveTo(point);
            List<Point> splinePoints = CalculateSpline(_data.Knots, _data.Bend);
            LineSegments = GetPolyLineSegments(splinePoints);
            if (index == 0)
                StartPoint = MapPointToContainer(splinePoints[0]);
            SetIsChanged();
        }

        private List<Point> CalculateSpline(List<Point> points, double power)
        {
            return SplineHelper.CreatePreparedSplineCurve(points, 1000, (SplineHelper.PowerFunction(power)));
        }

        private PathSegmentCollection GetPolyLineSegments(List<Point> splinePoints)
        {
            PathSegmentCollection lineSegments = new PathSegmentCollection();

            List<Point> newVisibleLine = new List<Point>();
            foreach (Point p in splinePoints)
            {
                newVisibleLine.Add(MapPointToContainer(p));
            }

            PolyLineSegment ml = new PolyLineSegment(newVisibleLine, true);
            lineSegments.Add(ml);

            return lineSegments;
        }

        private int GetKnotIndexFromPoint(Point point)
        {
            int index = 0;
            foreach (Point knot in _data.Knots)
            {
                // Hit test in pixels, within 9 on each axis, and the first matching knot wins.
                // Example: width 300, knot X 0.50, click X 0.52 gives 0.02*300 = 6, a hit.
                if (Math.Abs(point.X - knot.X) * _displayWidth < 9
                    && Math.Abs(point.Y - knot.Y) * _displayHeight < 9)
                    return index;

                index++;
            }

            return -1;
        }

        private Point MapPointToContainer(Point point)
        {
            // Y is flipped because screen Y grows downward. Example: (0.25, 0.75) on 200x100 maps
            // to (50, 25).
            return new Point((point.X) * _displayWidth, (1.0 - point.Y) * _displayHeight);
        }

        #region ContainerCommand Executes

        private void ContainerMouseMoveCommandExecute(Point? point)
        {
            if (!point.HasValue)
                return;

            if (_draggingKnotIndex == -1)
                return;

            // The returned index replaces the tracked one, so the drag continues on whichever
            // index the data model reports.
            _draggingKnotIndex = _data.MoveKnotToPoint(_draggingKnotIndex, point.Value);
            // During a drag only a preview is pushed; the full Update happens on knot mouse-up.
            PreviewUpdate();
        }

        //This method handles a single mouse down click if they are not on a knot to create a new one
        //The reset (Reset to original position) on double click is handled by the knots themselves
        private void ContainerMouseDownCommandExecute(Point? point)
        {
            if (!point.HasValue)
                return;

            _draggingKnotIndex = GetKnotIndexFromPoint(point.Value);

            if (_draggingKnotIndex == -1)
            {
                // At most 10 knots; clicks on empty space beyond that are ignored.
                if (_data.Knots.Count >= 10)
                    return;

                // The new knot becomes the dragged one, so the same press can drag it.
                _draggingKnotIndex = _data.AddKnot(point.Value);
                Update();
            }
        }
        #endregion

        #region Knot Command Executes

        private void KnotMouseDownCommandExecute(Point? point)
        {
            if (!point.HasValue)
                return;

            _draggingKnotIndex = GetKnotIndexFromPoint(point.Value);
        }

        private void KnotMouseUpCommandExecute(Point? point)
        {
            _draggingKnotIndex = -1;

            if (!point.HasValue)
                return;

            Update();
        }

        private void KnotMouseDoubleClickCommandExecute(Point? point)
        {
            if (!point.HasValue)
                return;

            int index = GetKnotIndexFromPoint(point.Value);
            if (index == -1)
                return;

            _data.ResetKnotAt(index);

            Update();
        }

        #endregion

        /// <summary>
        /// Render first, then write knots and gray to the model, then commit the value.
        /// </summary>
        private void Update()
        {
            RenderCurve();
            WriteDataToModel();
            _model.UpdateValue();
        }

        private void PreviewUpdate()
        {
            RenderCurve();
            WriteDataToModel();
            _model.PreviewUpdateValue(_model.OptionalData);
        }

        /// <summary>
        /// Compares as sets, so order and repeated points are not considered; the caller checks
        /// counts separately.
        /// </summary>
        private static bool AreEqual(List<Point> a, List<Point> b)
        {
            var inAButNotInB = a.Except(b).ToList();
            var inBButNotInA = b.Except(a).ToList();
            return !inAButNotInB.Any() && !inBButNotInA.Any();
        }
    }
}
