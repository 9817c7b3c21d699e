/*
 * Animates a Grid's Height from zero up to the height it had when it first loaded, each time its
 * visibility changes. That height is captured once in the Loaded handler. Until it is non-zero,
 * visibility changes do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;

namespace Common.Filters.Behaviors
{
    public class ExtraFilterBehavior : Behavior<Grid>
    {
        private double _gridActualHeight;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.IsVisibleChanged += OnIsVisibleChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.IsVisibleChanged -= OnIsVisibleChanged;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            _gridActualHeight = AssociatedObject.ActualHeight;
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            StartAnimation();
        }

        private void StartAnimation()
        {
            // Before Loaded has run the stored height is still 0, so there is no target to animate
            // to.
            if (Math.Abs(_gridActualHeight) < double.Epsilon)
                return;

            switch (AssociatedObject.Visibility)
            {
                // Visible and Hidden run the same 0.2 s grow from 0. Collapsed matches no case, so
                // nothing is animated for it.
                case Visibility.Visible:
                    var animation = new DoubleAnimation();
                    animation.From = 0;
                    animation.To = _gridActualHeight;

                    animation.Duration = TimeSpan.FromSeconds(0.2);
                    // While the animation holds its end value, it overrides any local Height set
                    // on the Grid.
                    AssociatedObject.BeginAnimation(Grid.HeightProperty, animation);
                    break;
                case Visibility.Hidden:
                    var animation2 = new DoubleAnimation();
                    animation2.From = 0;
                    animation2.To = _gridActualHeight;

                    animation2.Duration = TimeSpan.FromSeconds(0.2);
                    AssociatedObject.BeginAnimation(Grid.HeightProperty, animation2);
                    break;
            }
        }
    }
}
