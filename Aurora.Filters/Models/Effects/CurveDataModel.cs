/*
 * Holds a tone curve's knots in the unit square, sorted by X, with a power adjuster between the
 * two edge knots. Moving an edge knot goes through CalculateBlackValue or CalculateWhiteValue,
 * which keep MinGap between that edge and Power and may shift Power. RemapKnotsRange then
 * stretches the interior knots to the new edge range. A Power change recomputes Bend, whose setter
 * re-bends the interior X values. _knots is null until SetDefault or the Knots setter runs, so one
 * of them must come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common.Filters.Helpers;

namespace Aurora.Filters.Models.Effects
{
    public class CurveDataModel
    {
        /// <summary>
        /// Each event starts with an empty handler, so raising it works with no subscribers.
        /// </summary>
        public event Action<double> MinXChanged = delegate { };
        public event Action<double> MaxXChanged = delegate { };
        public event Action<double> PowerChanged = delegate { };

        #region fields

        public const int SplineSegmentsCount = 1000;
        public const int MaxKnotsCount = 10;
        public const double MinGap = 0.05;
        public const double KnotHitRadius = 9;
        /// <summary>
        /// Minimum and Maximum bound both axes: each incoming coordinate is clamped into 0..1.
        /// </summary>
        public const double Minimum = 0.0;
        public const double Maximum = 1.0;
        public const double Middle = 0.5;
        private double _power = Middle;
        private double _bend = Middle;
        /// <summary>
        /// Kept sorted by X through ComparePointsByX. Index 0 is the black point, the last index is
        /// the white point, and the rest are interior knots.
        /// </summary>
        private List<Point> _knots;

        #endregion

        #region properties

        /// <summary>
        /// Set only through UpdatePowerAdjuster, which also derives Bend from it.
        /// </summary>
        public double Power
        {
            get { return _power; }
            private set { _power = value; }
        }

        public double Bend
        {
            get { return _bend; }
            // Assigning Bend runs SetBend, so it also moves the interior knots, not just the
            // stored value.
            private set { SetBend(value); }
        }

        public List<Point> Knots
        {
            get { return _knots; }
            set { _knots = value; }
        }

        #endregion

        public CurveDataModel()
        {
        }

        #region knot methods

        /// <summary>
        /// Returns -1 when the point lies outside the unit square or outside the X span of the edge
        /// knots; an X equal to an edge X is accepted. Example: with knots (0,0) and (1,1), adding
        /// (0.5,0.7) sorts it between them and returns 1.
        /// </summary>
        public int AddKnot(Point knot)
        {
            if (knot.X < Minimum || knot.Y < Minimum || knot.X > Maximum || knot.Y > Maximum)
                return -1;
            Point minKnot = _knots.First();
            Point maxKnot = _knots.Last();
            if (knot.X < minKnot.X || knot.X > maxKnot.X)
                return -1;
            _knots.Add(knot);
            _knots.Sort(ComparePointsByX);
            // IndexOf matches by value, so if an equal point already exists the first match's
            // index is returned.
            return _knots.IndexOf(knot);
        }

        /// <summary>
        /// With two knots or fewer nothing changes, not even the edges. With more, an edge knot
        /// goes back to its default corner and an interior knot is removed. No event is raised and
        /// the interior knots are not remapped.
        /// </summary>
        public void ResetKnotAt(int index)
        {
            if (_knots.Count <= 2)
                return;
            if (index == 0)
            {
                _knots[0] = new Point(0, 0);
            }
            else if (index == _knots.Count - 1)
            {
                _knots[_knots.Count - 1] = new Point(1, 1);
            }
            else
            {
                _knots.RemoveAt(index);
            }
        }

        /// <summary>
        /// Routes through MoveKnotToPoint, so the black-point limits apply and MinXChanged fires.
        /// The X returned is the one actually stored, which can differ from the request.
        /// </summary>
        private double SetMinX(double minX)
        {
            minX = Math.Max(Minimum, Math.Min(minX, Maximum));
            MoveKnotToPoint(0, new Point(minX, _knots[0].Y));
            return _knots[0].X;
        }

        /// <summary>
        /// Mirror of SetMinX for the last knot: white-point limits apply and MaxXChanged fires.
        /// </summary>
        private double SetMaxX(double maxX)
        {
            maxX = Math.Max(Minimum, Math.Min(maxX, Maximum));
            MoveKnotToPoint(_knots.Count - 1, new Point(maxX, _knots[_knots.Count - 1].Y));
            return _knots[_knots.Count - 1].X;
        }

        /// <summary>
        /// Returns the knot's index after the move. -1 passes straight through, so AddKnot's result
        /// can be fed in directly.
        /// </summary>
        public int MoveKnotToPoint(int knotIndex, Point point)
        {
            if (knotIndex == -1)
                return -1;
            point.X = Math.Max(Minimum, Math.Min(point.X, Maximum));
            point.Y = Math.Max(Minimum, Math.Min(point.Y, Maximum));
            // Edge knots never reorder; they take the black or white path and report their new X.
            if (knotIndex == 0 || knotIndex == _knots.Count - 1)
            {
                MoveEdgeKnotAtIndex(knotIndex, point);
                RaiseMinMaxChanged(knotIndex);
                return knotIndex;
            }
            // Finds the first knot the moved point would come within MinGap of, or cross, on
            // either side. Example: X values 0, 0.3, 0.6, 1, moving index 1 to X 0.02: at i = 0,
            // 0.02 < 0 + 0.05, so nextKnotIndex is 0.
            int nextKnotIndex = -1;
            for (int i = 0; i < _knots.Count; i++)
            {
                if (i != knotIndex && (knotIndex > i && point.X < _knots[i].X + MinGap
                                       || knotIndex < i && point.X > _knots[i].X - MinGap))
                {
                    nextKnotIndex = i;
                    break;
                }
            }
            // An interior knot may not get within MinGap of an edge knot. The move is dropped and
            // the old index returned unchanged.
            if (nextKnotIndex == 0 || nextKnotIndex == _knots.Count - 1)
                return knotIndex;
            // The moving knot is put back at its sorted position by X. Example: with X values 0, 0.3,
            // 0.6, 1, moving index 2 to X 0.32 gives 0, 0.3, 0.32, 1 and returns 2.
            if (nextKnotIndex != -1)
            {
                _knots.RemoveAt(knotIndex);
                _knots.Add(point);
                _knots.Sort(ComparePointsByX);
                knotIndex = _knots.IndexOf(point);
            }
            else
                _knots[knotIndex] = point;
            return knotIndex;
        }

        /// <summary>
        /// Must run before any other knot method when Knots has not been assigned. Power returns to
        /// Middle, which also refreshes Bend and raises PowerChanged.
        /// </summary>
        public void SetDefault()
        {
            Knots = new List<Point>()
            {
                new Point(0, 0),
                new Point(1, 1)
            };
            UpdatePowerAdjuster(Middle);
        }

        /// <summary>
        /// Only Power and the knot list are compared; Bend follows from Power and is not checked.
        /// Any extra knot or moved edge counts as a change.
        /// </summary>
        public bool IsChanged()
        {
            return !(Power == Middle &&
                     Knots.Count == 2 &&
                     Knots[0].X == 0 && Knots[0].Y == 0 &&
                     Knots[1].X == 1 && Knots[1].Y == 1);
        }

        #endregion

        /// <summary>
        /// Bend is where the input sits between the edges as a fraction. If the input is within
        /// MinGap of an edge, that edge is pushed out to MinGap from it, bounded by the unit range.
        /// Example: edges 0.2 and 1, input 0.22 gives min 0.17 and Bend 0.05 / 0.83 ≈ 0.06.
        /// </summary>
        private void UpdateBendAdjuster(double newValue)
        {
            double min = Knots[0].X;
            double max = Knots[Knots.Count - 1].X;
            double input = newValue;
            if (input < min + MinGap)
            {
                min = input - MinGap;
                if (min < Minimum) min = Minimum;
            }
            else if (input > max - MinGap)
            {
                max = input + MinGap;
                if (max > Maximum) max = Maximum;
            }
            Bend = (input - min) / (max - min);
        }

        private void UpdatePowerAdjuster(double newValue)
        {
            // Power is stored before Bend is derived, and Bend re-bends the knots before
            // PowerChanged fires, so listeners see the reshaped knots.
            Power = newValue;
            UpdateBendAdjuster(Power);
            PowerChanged?.Invoke(newValue);
        }

        public void SetPowerAdjuster(double newValue)
        {
            // Keeps Power at least MinGap inside both edges. Example: black at 0, request 0.02,
            // returns 0.05.
            double value = CalculatePowerValue(newValue);
            UpdatePowerAdjuster(value);
        }

        public void SetBlackAdjuster(double newValue)
        {
            // The first pass only limits the value and leaves Power alone. SetMinX then runs
            // CalculateBlackValue again through MoveEdgeKnotAtIndex, this time with Power updates
            // on.
            double value = CalculateBlackValue(newValue, false);
            SetMinX(value);
        }

        public void SetWhiteAdjuster(double newValue)
        {
            double value = CalculateWhiteValue(newValue, false);
            SetMaxX(value);
        }

        private double CalculatePowerValue(double newValue)
        {
            double min = Knots[0].X;
            double max = Knots[Knots.Count - 1].X;
            if (min + MinGap > newValue)
            {
                if (min == Minimum)
                    return min + MinGap;
                // If the black point is not already at 0, it is pulled left to MinGap below the
                // request. Power goes MinGap above wherever it actually lands.
                min = SetMinX(newValue - MinGap);
                return min + MinGap;
            }

            if (max - MinGap < newValue)
            {
                if (max == Maximum)
                    return max - MinGap;
                max = SetMaxX(newValue + MinGap);
                return max - MinGap;
            }
            return newValue;
        }

        /// <summary>
        /// If black reaches within MinGap of Power, Power is pushed ahead by the same amount while
        /// it stays MinGap under white; otherwise black stops at Power - MinGap. Example: min 0.3,
        /// Power 0.4, max 1, new 0.36 gives offset 0.06, Power 0.46, result 0.36.
        /// </summary>
        private double CalculateBlackValue(double newValue, bool updatePowerValue = true)
        {
            double min = Knots[0].X;
            double max = Knots[Knots.Count - 1].X;
            if (newValue >= Power - MinGap)
            {
                double offset = newValue - min;
                if (Power + offset < max - MinGap)
                {
                    if (updatePowerValue)
                        UpdatePowerAdjuster(Power + offset);
                    return newValue;
                }
                return Power - MinGap;
            }
            // Below that zone, Power is moved to keep its relative place between the edges. It is
            // applied only when it stays MinGap from both black and white.
            double nextPower = CalculatePowerWhenBlackChanged(newValue);
            if (max - MinGap > nextPower && newValue + MinGap < nextPower && updatePowerValue)
                UpdatePowerAdjuster(nextPower);
            return newValue;
        }

        /// <summary>
        /// Mirror of CalculateBlackValue for the white point. Example: min 0, Power 0.6, max 0.7,
        /// new 0.64 gives offset -0.06, Power 0.54, result 0.64.
        /// </summary>
        private double CalculateWhiteValue(double newValue, bool updatePowerValue = true)
        {
            double min = Knots[0].X;
            double max = Knots[Knots.Count - 1].X;
            if (newValue <= Power + MinGap)
            {
                double offset = newValue - max;
                if (Power + offset > min + MinGap)
                {
                    if (updatePowerValue)
                        UpdatePowerAdjuster(Power + offset);
                    return newValue;
                }
                return Power + MinGap;
            }
            double nextPower = CalculatePowerWhenWhiteChanged(newValue);
            if (newValue - MinGap > nextPower && min + MinGap < nextPower && updatePowerValue)
                UpdatePowerAdjuster(nextPower);
            return newValue;
        }

        /// <summary>
        /// k is the ratio (max - Power) / (Power - min). Solving for the Power that keeps k with a
        /// new black b gives (max + k·b) / (1 + k). Example: edges 0 and 1, Power 0.5 gives k = 1;
        /// black 0.2 then gives Power 0.6.
        /// </summary>
        private double CalculatePowerWhenBlackChanged(double newBlackValue)
        {
            double min = Knots[0].X;
            double max = Knots[Knots.Count - 1].X;
            double k = (max - Power) / (Power - min);
            return (max + (k * newBlackValue)) / (1 + k);
        }

        /// <summary>
        /// Same ratio with white moved: (w + k·min) / (1 + k). Example: edges 0 and 1, Power 0.5,
        /// white 0.8 gives Power 0.4.
        /// </summary>
        private double CalculatePowerWhenWhiteChanged(double newWhiteValue)
        {
            double min = Knots[0].X;
            double max = Knots[Knots.Count - 1].X;
            double k = (max - Power) / (Power - min);
            return (newWhiteValue + (k * min)) / (1 + k);
        }

        /// <summary>
        /// The X is limited first, and that step may move Power; the Y is kept as given. The
        /// interior knots are then remapped to the new edges.
        /// </summary>
        private void MoveEdgeKnotAtIndex(int index, Point relativePoint)
        {
            double value = 0;
            if (index == 0)
                value = CalculateBlackValue(relativePoint.X);
            if (index == _knots.Count - 1)
                value = CalculateWhiteValue(relativePoint.X);
            Point outPoint = new Point(value, relativePoint.Y);
            RemapKnotsRange(index, outPoint);
        }

        /// <summary>
        /// The old edges are captured before anything is written, so every interior knot maps from
        /// the old box to the new one. Example: edges (0,0),(1,1) and interior (0.5,0.5); moving
        /// black to (0.2,0) puts the interior X at 0.6.
        /// </summary>
        private void RemapKnotsRange(int index, Point relativePoint)
        {
            Point minKnot = _knots[0];
            Point maxKnot = _knots[_knots.Count - 1];
            Point newMinKnot = minKnot;
            Point newMaxKnot = maxKnot;
            if (index == 0) newMinKnot = relativePoint;
            else newMaxKnot = relativePoint;
            for (int index_1 = 1; index_1 < _knots.Count - 1; ++index_1)
            {
                Point value = _knots[index_1];
                value.X = Remap(value.X, minKnot.X, maxKnot.X, newMinKnot.X, newMaxKnot.X);
                value.Y = Remap(value.Y, minKnot.Y, maxKnot.Y, newMinKnot.Y, newMaxKnot.Y);
                _knots[index_1] = value;
            }
            _knots[index] = relativePoint;
        }

        /// <summary>
        /// Each interior X is normalized between the edges and raised to 1/PowerFunction(old bend),
        /// then to PowerFunction(new bend), before being scaled back. _bend is written last because
        /// oldFactor reads it. An unchanged value skips the loop.
        /// </summary>
        private void SetBend(double newBend)
        {
            if (newBend == _bend)
                return;
            double min = _knots[0].X;
            double max = _knots[_knots.Count - 1].X;
            double newFactor = SplineHelper.PowerFunction(newBend);
            double oldFactor = 1 / SplineHelper.PowerFunction(_bend);
            for (int index = 1; index < _knots.Count - 1; ++index)
            {
                Point k = _knots[index];
                double v = (k.X - min) / (max - min);
                v = Math.Pow(v, oldFactor);

                v = Math.Pow(v, newFactor);
                k.X = v * (max - min) + min;
                _knots[index] = k;
            }
            _bend = newBend;
        }

        #region raisers

        /// <summary>
        /// Any index other than 0 is reported as the maximum. The X sent is the one stored after
        /// the limits.
        /// </summary>
        private void RaiseMinMaxChanged(int knotIndex)
        {
            if (knotIndex == 0)
                MinXChanged?.Invoke(Knots[knotIndex].X);
            else
                MaxXChanged?.Invoke(Knots[knotIndex].X);
        }

        #endregion

        #region private static

        private static double Remap(double value, double oldMin, double oldMax, double newMin, double newMax)
        {
            double oldRange = oldMax - oldMin;
            double newRange = newMax - newMin;
            // A zero-width old range would divide by zero, so the value is returned as it was.
            if (oldRange == 0)
                return value;
            value = (value - oldMin) / oldRange;
            value = value * newRange + newMin;
            return value;
        }

        /// <summary>
        /// List.Sort is not stable, so knots with equal X may come out in either order.
        /// </summary>
        private static int ComparePointsByX(Point p1, Point p2)
        {
            return p1.X.CompareTo(p2.X);
        }

        #endregion
    }
}
