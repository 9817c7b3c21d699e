/*
 * Spins a rotated element in steps while the control is visible: a UI-thread timer turns
 * SpinnerRotate 36 degrees per tick, and visibility and unload handlers start and stop it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Common.Styles.UserControls
{
    /// <summary>
    /// Логика взаимодействия для SimpleLoadingSpinner.xaml
    /// </summary>
    public partial class SimpleLoadingSpinner : UserControl
    {
        private DispatcherTimer _animationTimer;
        private const double FramesPerSecond = 1.0;
        public SimpleLoadingSpinner()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            _animationTimer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher);
            // 1000 / 1 / 10 is 100 ms, so ten 36-degree steps make one full turn per second.
            _animationTimer.Interval = TimeSpan.FromMilliseconds(1000 / FramesPerSecond / 10d);
        }
        
        private void HandleAnimationTick(object sender, EventArgs e)
        {
            // C# remainder keeps the sign, so the angle runs 0, -36 down to -324, then -360 wraps
            // back to 0.
            SpinnerRotate.Angle = (SpinnerRotate.Angle - 36) % 360;
        }

        private void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            StopSpinning();
        }

        private void ControlVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
           var isVisible = (bool)e.NewValue;
           if (isVisible)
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
            // Each start adds the tick handler again, so starts and stops must alternate.
            _animationTimer.Tick += HandleAnimationTick;
            _animationTimer.Start();
        }

        private void StopSpinning()
        {
            _animationTimer.Stop();
            _animationTimer.Tick -= HandleAnimationTick;
        }
    }
}
