/*
 * Exposes the color under an EffectSlider's current value as two bindable dependency properties,
 * CurrentColor and CurrentBrush. The properties are computed once on attach, then again on every
 * value change and every background change of the slider, and both handlers are removed on detach.
 * A solid background is passed through unchanged. A linear-gradient background is sampled by
 * interpolating between the stops just below and just above the slider's relative position. A
 * missing or any other kind of background gives transparent.
 */
using System.Linq;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media;
using Common.Filters.UserControls;

namespace Common.Filters.Behaviors
{
    using Brush = System.Windows.Media.Brush;

    public class EffectSliderCurrentColorBehavior : Behavior<EffectSlider>
    {
        public Color CurrentColor
        {
            get => (Color)GetValue(CurrentColorProperty);
            set => SetValue(CurrentColorProperty, value);
        }

        public Brush CurrentBrush
        {
            get => (Brush)GetValue(CurrentBrushProperty);
            set => SetValue(CurrentBrushProperty, value);
        }

        /// <summary>
        /// The default is the zero Color.
        /// </summary>
        public static DependencyProperty CurrentColorProperty =
            DependencyProperty.Register("CurrentColor", typeof(Color), typeof(EffectSliderCurrentColorBehavior), new PropertyMetadata(default(Color)));

        public static DependencyProperty CurrentBrushProperty =
            DependencyProperty.Register("CurrentBrush", typeof(Brush), typeof(EffectSliderCurrentColorBehavior), new PropertyMetadata(null));

        protected override void OnAttached()
        {
            base.OnAttached();
            // Computing before subscribing makes both properties valid right away, even if the
            // slider never raises either event.
            UpdateProperties();
            AssociatedObject.ValueChanged += EffectSliderOnValueChanged;
            AssociatedObject.BackgroundChanged += EffectSliderOnBackgroundChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.ValueChanged -= EffectSliderOnValueChanged;
            AssociatedObject.BackgroundChanged -= EffectSliderOnBackgroundChanged;
        }

        void EffectSliderOnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateProperties();
        }

        private void EffectSliderOnBackgroundChanged(object sender, System.EventArgs eventArgs)
        {
            UpdateProperties();
        }

        private void UpdateProperties()
        {
            // A null background and an unsupported brush type both give a new transparent
            // SolidColorBrush, so CurrentBrush is non-null on every path.
            if (AssociatedObject.Background == null)
            {
                CurrentColor = Colors.Transparent;
                CurrentBrush = new SolidColorBrush(CurrentColor);
                return;
            }
            
            if (AssociatedObject.Background is SolidColorBrush brush)
            {
                CurrentColor = brush.Color;
                CurrentBrush = brush;
                return;
            }

            if (!(AssociatedObject.Background is LinearGradientBrush gradientBrush))
            {
                CurrentColor = Colors.Transparent;
                CurrentBrush = new SolidColorBrush(CurrentColor);
                return;
            }

            var gsc = gradientBrush.GradientStops;

            // The fraction is Value over the range width, not offset by Minimum. For example,
            // Value 25 with Minimum 0 and Maximum 100 gives 0.25, which is then compared against
            // stop offsets.
            var target = AssociatedObject.Value / (AssociatedObject.Maximum - AssociatedObject.Minimum);
            // The search starts from the lowest-offset stop on the left and the highest-offset
            // stop on the right. The loop then narrows each one toward target.
            var first = gsc.First(w => w.Offset == gsc.Min(m => m.Offset));
            var second = gsc.First(w => w.Offset == gsc.Max(m => m.Offset));
            foreach (var gs in gsc)
            {
                // The comparisons are strict, so a stop lying exactly at target is never chosen,
                // and the bracketing stops are its neighbours.
                if ((gs.Offset < target) && (gs.Offset > first.Offset))
                {
                    first = gs;
                }
                if ((gs.Offset > target) && gs.Offset < second.Offset)
                {
                    second = gs;
                }
            }
            // Each scRGB channel, alpha included, is interpolated linearly. For example, with
            // black at offset 0, white at offset 1 and target 0.25, ScR is 0.25 * (1 - 0) / (1 -
            // 0) + 0 = 0.25.
            var color = new Color()
            {
                ScA = (float)(((target - first.Offset) * (second.Color.ScA - first.Color.ScA) / (second.Offset - first.Offset)) + first.Color.ScA),
                ScR = (float)(((target - first.Offset) * (second.Color.ScR - first.Color.ScR) / (second.Offset - first.Offset)) + first.Color.ScR),
                ScG = (float)(((target - first.Offset) * (second.Color.ScG - first.Color.ScG) / (second.Offset - first.Offset)) + first.Color.ScG),
                ScB = (float)(((target - first.Offset) * (second.Color.ScB - first.Color.ScB) / (second.Offset - first.Offset)) + first.Color.ScB),
            };
            CurrentColor = color;
            CurrentBrush = new SolidColorBrush(CurrentColor);
        }
    }
}
