/*
 * Turns left-button presses, moves and releases on a display container and on knot ellipses into
 * commands, each passed the cursor position scaled to 0–1 against the stored display size, with Y
 * flipped so 0 is the bottom and 1 the top. A press on the container or a knot starts a drag.
 * While a drag is active and the left button is held, moves are relayed. A knot release ends the
 * drag and raises either the up or the double-click command, depending on the time since the
 * previous knot release.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Aurora.Filters.Views.Filters
{


    public partial class CurveKnotsContainer : ItemsControl
    {

        /// <summary>
        /// Each command receives the normalized cursor Point as its parameter; a null command is
        /// skipped through the null-conditional call.
        /// </summary>
        public static readonly DependencyProperty ContainerMouseMoveCommandProperty =
            DependencyProperty.Register("ContainerMouseMoveCommand", typeof(ICommand), typeof(CurveKnotsContainer), new PropertyMetadata(null));

        public static readonly DependencyProperty ContainerMouseDownCommandProperty =
            DependencyProperty.Register("ContainerMouseDownCommand", typeof(ICommand), typeof(CurveKnotsContainer), new PropertyMetadata(null));

        public static readonly DependencyProperty KnotMouseDownCommandProperty =
            DependencyProperty.Register("KnotMouseDownCommand", typeof(ICommand), typeof(CurveKnotsContainer), new PropertyMetadata(null));

        public static readonly DependencyProperty KnotMouseUpCommandProperty =
            DependencyProperty.Register("KnotMouseUpCommand", typeof(ICommand), typeof(CurveKnotsContainer), new PropertyMetadata(null));

        public static readonly DependencyProperty KnotMouseDoubleClickCommandProperty =
            DependencyProperty.Register("KnotMouseDoubleClickCommand", typeof(ICommand), typeof(CurveKnotsContainer), new PropertyMetadata(null));
        
        public ICommand ContainerMouseMoveCommand
        {
            get { return (ICommand)GetValue(ContainerMouseMoveCommandProperty); }
            set { SetValue(ContainerMouseMoveCommandProperty, value); }
        }

        public ICommand ContainerMouseDownCommand
        {
            get { return (ICommand)GetValue(ContainerMouseDownCommandProperty); }
            set { SetValue(ContainerMouseDownCommandProperty, value); }
        }

        public ICommand KnotMouseDownCommand
        {
            get { return (ICommand)GetValue(KnotMouseDownCommandProperty); }
            set { SetValue(KnotMouseDownCommandProperty, value); }
        }

        public ICommand KnotMouseUpCommand
        {
            get { return (ICommand)GetValue(KnotMouseUpCommandProperty); }
            set { SetValue(KnotMouseUpCommandProperty, value); }
        }

        public ICommand KnotMouseDoubleClickCommand
        {
            get { return (ICommand)GetValue(KnotMouseDoubleClickCommandProperty); }
            set { SetValue(KnotMouseDoubleClickCommandProperty, value); }
        }
        



        public CurveKnotsContainer()
        {
            this.InitializeComponent();
            // The handler stores this control's own ActualWidth and ActualHeight, read once at
            // that moment, and later size changes don't update them.
            this.DisplayContainer.Loaded += this.This_Loaded;
        }

        /// <summary>
        /// Divisors for every position conversion below, so they hold the size captured on Loaded.
        /// </summary>
        private double _displayWidth;
        private double _displayHeight;

        private void This_Loaded(object sender, RoutedEventArgs e)
        {
            this._displayWidth = this.ActualWidth;
            this._displayHeight = this.ActualHeight;
        }

        #region Mouse - Drag

        /// <summary>
        /// _isDragging gates move relaying, _lastMove drops repeated positions, and _lastTimeClick
        /// holds the previous knot release time.
        /// </summary>
        private bool _isDragging;
        private Point _lastMove;
        private DateTime _lastTimeClick;

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point cursor = Mouse.GetPosition(this.DisplayContainer);
            cursor.X = cursor.X / this._displayWidth;
            // Example: a 400×200 display with the cursor at (100, 50) gives X 100/400 = 0.25 and Y
            // 1 − 50/200 = 0.75.
            cursor.Y = 1 - (cursor.Y / this._displayHeight);

            this._isDragging = true;

            ContainerMouseDownCommand?.Execute(cursor);
        }

        private void DisplayCanvas_MouseMove(object sender, MouseEventArgs e)
        {

            Point current = e.GetPosition(sender as IInputElement);
            // The stored position updates before the drag checks, so repeated events at an
            // unchanged spot return early even outside a drag.
            if (this._lastMove != current) this._lastMove = current;
            else return;

            if (!this._isDragging) return;
            // A drag flag left set doesn't relay moves once the left button is no longer held.
            if (e.LeftButton != MouseButtonState.Pressed) return;



            Point cursor = Mouse.GetPosition(this.DisplayContainer);
            cursor.X = cursor.X / this._displayWidth;
            cursor.Y = 1 - (cursor.Y / this._displayHeight);

            ContainerMouseMoveCommand?.Execute(cursor);
        }

        private void Ellipse_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled keeps later handlers on the routed-event route from also
            // processing this release.
            e.Handled = true;

            this._isDragging = false;

            Point cursor = Mouse.GetPosition(this.DisplayContainer);
            cursor.X = cursor.X / this._displayWidth;
            cursor.Y = 1 - (cursor.Y / this._displayHeight);

            var click = DateTime.Now;
            // The comparison is against the previous release, not the first of a pair. Releases at
            // 0, 300 and 600 ms give up, double-click, then double-click again, since 600 − 300 <
            // 500.
            if ((click - this._lastTimeClick).TotalMilliseconds < 500)
            {
                KnotMouseDoubleClickCommand?.Execute(cursor);
            }
            else
            {
                KnotMouseUpCommand?.Execute(cursor);
            }

            // Recorded after either branch, so every release becomes the reference for the next
            // one.
            this._lastTimeClick = click;
        }

        private void Ellipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            // A knot press also starts a drag, so following moves reach ContainerMouseMoveCommand.
            this._isDragging = true;

            Point cursor = Mouse.GetPosition(this.DisplayContainer);
            cursor.X = cursor.X / this._displayWidth;
            cursor.Y = 1 - (cursor.Y / this._displayHeight);


            KnotMouseDownCommand?.Execute(cursor);
        }
        #endregion
    }
}
