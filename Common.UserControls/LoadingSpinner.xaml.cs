/*
 * Shows eight ellipses on a circle and rotates the group in 45-degree steps every 100 ms while the
 * control is visible. A DispatcherTimer drives the rotation, with its Tick handler attached on
 * start and detached on stop or unload.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Common.UserControls
{
    /// <summary>
    /// Interaction logic for LoadingSpinner.xaml
    /// </summary>
    public partial class LoadingSpinner : UserControl
    {
        private const int EllipsesCount = 8;
        private const double FramesPerSecond = 1;
        private DispatcherTimer _animationTimer;

        public LoadingSpinner()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            // The timer uses this control's dispatcher, so ticks run on the UI thread and can
            // change SpinnerRotate directly.
            _animationTimer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher);
            _animationTimer.Interval = TimeSpan.FromMilliseconds(100);
            // Places the eight named ellipses at indices 0 to 7 around the circle.
            SetPosition(C0, 0);
            SetPosition(C1, 1);
            SetPosition(C2, 2);
            SetPosition(C3, 3);
            SetPosition(C4, 4);
            SetPosition(C5, 5);
            SetPosition(C6, 6);
            SetPosition(C7, 7);
        }


        private void HandleAnimationTick(object sender, EventArgs e)
        {
            // The modulo keeps the angle between 0 and 315, so eight ticks, about 0.8 s, make one
            // full turn.
            SpinnerRotate.Angle = (SpinnerRotate.Angle + 45) % 360;
        }

        private void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            StopSpinning();
        }

        private void ControlVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                StartSpinning();
            }
            else
            {
                StopSpinning();
            }
        }

        private void StartSpinning()
        {
            _animationTimer.Tick += HandleAnimationTick;
            _animationTimer.Start();
        }

        private void StopSpinning()
        {
            _animationTimer.Stop();
            _animationTimer.Tick -= HandleAnimationTick;
        }

        private void SetPosition(System.Windows.Shapes.Ellipse ellipse, double sequence)
        {
            // Each index adds 45 degrees, and adding PI puts index 0 at the top. Sequence 0 gives
            // (50, 0) and sequence 2 gives (0, 50), on a circle of radius 50 centred at (50, 50).
            double offsetX = 50 + 50 * Math.Sin(Math.PI + sequence * Math.PI / 4);
            double offsetY = 50 + 50 * Math.Cos(Math.PI + sequence * Math.PI / 4);

            ellipse.SetValue(Canvas.LeftProperty, offsetX);
            ellipse.SetValue(Canvas.TopProperty, offsetY);
        }
    }
}
