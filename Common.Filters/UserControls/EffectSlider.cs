using System;
using System.Windows;
using System.Windows.Controls;

namespace Common.Filters.UserControls
{
    /// <summary>
    /// Slider of one effect. Besides the slider's own ValueChanged it raises BackgroundChanged
    /// whenever its Background brush is replaced.
    /// </summary>
    public class EffectSlider : Slider
    {
        public event EventHandler BackgroundChanged;

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == BackgroundProperty)
            {
                BackgroundChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
