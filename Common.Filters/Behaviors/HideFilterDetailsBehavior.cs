/*
 * Shows or hides a Grid by animating its Height when the bindable IsShowFilterDetails property
 * changes. On load it remembers the Grid's natural height and sets Height to 0 if details start
 * hidden. The change callback chooses a direction from the current Height, not from the new
 * property value: a Height of 0 grows to the remembered height, and any other Height shrinks to 0.
 * Changes made before Loaded are ignored, because the remembered height is still 0 then.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;

namespace Common.Filters.Behaviors
{
    public class HideFilterDetailsBehavior : Behavior<Grid>
    {
        public static readonly DependencyProperty IsShowFilterDetailsProperty =
            DependencyProperty.Register("IsShowFilterDetails", typeof(bool), typeof(HideFilterDetailsBehavior),
                new PropertyMetadata(false, OnIsShowFilterDetailsChanged));
        private double _gridActualHeight;

        public bool IsShowFilterDetails
        {
            get => (bool)GetValue(IsShowFilterDetailsProperty);
            set => SetValue(IsShowFilterDetailsProperty, value);
        }
        /// <summary>
        /// The static dependency-property callback forwards the change to the instance that owns
        /// the property.
        /// </summary>
        private static void OnIsShowFilterDetailsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HideFilterDetailsBehavior behavior)
                behavior.OnIsShowFilterDetailsChanged();
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }
        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
        }
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            _gridActualHeight = AssociatedObject.ActualHeight;
            if (IsShowFilterDetails == false)
            {
                AssociatedObject.Height = 0;
            }
        }
        private void OnIsShowFilterDetailsChanged()
        {
            if (Math.Abs(_gridActualHeight) < double.Epsilon)
                return;

            // An unset Height is NaN, which fails this test, so an auto-sized Grid is treated as
            // shown and shrinks.
            if (Math.Abs(AssociatedObject.Height) < double.Epsilon)
            {
                DoubleAnimation animation = new DoubleAnimation();
                animation.From = 0;
                animation.To = _gridActualHeight;

                animation.Duration = TimeSpan.FromSeconds(0.2);
                // Once the Grid has fully grown, each child is brought into view so that an
                // enclosing scroll viewer can reveal the expanded content.
                animation.Completed += (s, e) =>
                {
                    foreach (FrameworkElement c in AssociatedObject.Children)
                    {
                        c.BringIntoView();
                    }
                };
                AssociatedObject.BeginAnimation(Grid.HeightProperty, animation);
            }
            else
            {
                 // ActualHeight is re-read before shrinking, so the next grow restores the size
                 // the Grid had at that moment.
                 _gridActualHeight = AssociatedObject.ActualHeight;
                DoubleAnimation animation = new DoubleAnimation();
                animation.From = _gridActualHeight;
                animation.To = 0;

                animation.Duration = TimeSpan.FromSeconds(0.2);
                AssociatedObject.BeginAnimation(Grid.HeightProperty, animation);
            }
        }
    }
}
