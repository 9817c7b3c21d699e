/*
 * Extends the WPF Slider so that bound commands receive its latest value at chosen moments. The
 * static constructor overrides ValueProperty metadata, so every Value change, whether from
 * dragging, a binding or the double-click reset to Default, is stored in _valueNext, which both
 * commands take as their parameter. ChangeValueCommand runs when the left mouse button is
 * released. PreviewValueChangedCommand runs when a binding pushes Value to its source. It runs at
 * once, or, once UpdateDelayMilliseconds has been set to a positive value, through a one-shot
 * timer that each new source update restarts, so a burst of changes yields one call after the
 * quiet period.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Timers;

namespace Common.UserControls.Controls.Layers
{
    /// <summary>
    /// Слайдер с задержкой применения значения. Если в течении указанного таймаута идут изменения значения, то команда PreviewValueChangedCommand не срабатывает.
    /// </summary>
    public class DelaySlider : Slider
    {
        #region Данные

        /// <summary>
        /// Null until UpdateDelayMilliseconds first becomes positive; while it is null,
        /// PreviewValueChangedCommand fires without delay.
        /// </summary>
        private Timer _delayTimer;
        /// <summary>
        /// Last value seen by the ValueProperty change callback; read by both commands and by the
        /// timer callback, so each of them sends the newest Value at the moment it runs.
        /// </summary>
        private double _valueNext;

        #region static
        /// <summary>
        /// Таймаут на задержку изменения значения в милисекундах
        /// </summary>
        public static readonly DependencyProperty UpdateDelayMillisecondsProperty = DependencyProperty.Register("UpdateDelayMilliseconds", typeof(int), typeof(DelaySlider),
            new FrameworkPropertyMetadata(OnUpdateDelayMillisecondsChanged));
        public int UpdateDelayMilliseconds
        {
            get { return (int)GetValue(UpdateDelayMillisecondsProperty); }
            set { SetValue(UpdateDelayMillisecondsProperty, value); }
        }

        /// <summary>
        /// Команда, вызываемая при изменении значения, спустя время задержки. Параметр - вещественное число.
        /// </summary>
        public static readonly DependencyProperty PreviewValueChangedCommandProperty =
            DependencyProperty.Register("PreviewValueChangedCommand", typeof(ICommand), typeof(DelaySlider), new UIPropertyMetadata(null));
        public ICommand PreviewValueChangedCommand
        {
            get { return (ICommand)GetValue(PreviewValueChangedCommandProperty); }
            set { SetValue(PreviewValueChangedCommandProperty, value); }
        }

        /// <summary>
        /// Команда, вызываемая при применении нового значения. Название не очень точное.
        /// </summary>
        public static readonly DependencyProperty ChangeValueCommandProperty =
            DependencyProperty.Register("ChangeValueCommand", typeof(ICommand), typeof(DelaySlider), new UIPropertyMetadata(null));
        public ICommand ChangeValueCommand
        {
            get { return (ICommand)GetValue(ChangeValueCommandProperty); }
            set { SetValue(ChangeValueCommandProperty, value); }
        }

        /// <summary>
        /// Значение по умолчанию у ползунка
        /// </summary>
        public static readonly DependencyProperty DefaultProperty =
            DependencyProperty.Register("Default", typeof(double), typeof(DelaySlider), new PropertyMetadata());
        public double Default
        {
            get { return (double)GetValue(DefaultProperty); }
            set { SetValue(DefaultProperty, value); }
        }

        /// <summary>
        /// Переопределяем метаданные для свойства значения. 
        /// Это необоходимо, чтобы перехватывать изменения значения слайдера.
        /// </summary>
        static DelaySlider()
        {
            // Makes WPF look up the default style keyed by DelaySlider instead of the one for
            // Slider.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DelaySlider), new FrameworkPropertyMetadata(typeof(DelaySlider)));
            // Adds a change callback to Value for DelaySlider; without it _valueNext would never
            // be set.
            Slider.ValueProperty.OverrideMetadata(typeof(DelaySlider), new FrameworkPropertyMetadata(OnValuePropertyChanged));
        }
        #endregion static

        #endregion Данные

        #region Обработчики событий

        /// <summary>
        /// При отпускании кнопки курсора, применяем новое значение
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Sends the value already stored in _valueNext by the change callback rather than
            // reading Value here.
            ChangeValue();
        }
        static void OnValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var slider = sender as DelaySlider;
            if (slider == null) return;
            // NewValue arrives boxed as a double because ValueProperty is a double property; this
            // only records it and starts no timer.
            var next = (double)e.NewValue;
            slider.UpdateNextValue(next);
        }

        /// <summary>
        /// Назначение обработчиков событий
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Assigning Value goes through the overridden metadata, so the reset to Default also
            // updates _valueNext.
            PreviewMouseDoubleClick += (o, e) => { SetDefaultValue(); };
            // WPF raises SourceUpdated only for bindings with NotifyOnSourceUpdated set, so
            // without that flag on the Value binding PreviewValueChangedCommand never fires.
            SourceUpdated += OnSourceUpdated;
        }
        #endregion Обработчики событий

        #region Действия

        static void OnUpdateDelayMillisecondsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only positive delays create a timer; zero or a negative value leaves any existing
            // timer as it is, and each new positive value builds a new timer with that interval.
            if ((int)e.NewValue > 0)
            {
                var slider = d as DelaySlider;
                if (slider != null)
                    slider.CreateDelayTimer(e, slider);
            }
        }

        void OnSourceUpdated(object sender, DataTransferEventArgs e)
        {
            // SourceUpdated is a bubbling routed event, so updates of other properties or child
            // elements reach here too and are ignored.
            if (e.Property != ValueProperty) return;
            OnUpdateValue(false);
        }
        void SetDefaultValue()
        {
            Value = Default;
        }
        void ChangeValue()
        {
            ChangeValueCommand?.Execute(_valueNext);
        }
        void UpdateNextValue(double valueNext)
        {
            _valueNext = valueNext;
        }
        void OnUpdateValue(bool force = false)
        {
            // Stop then Start resets the countdown: with a 300 ms delay and source updates at 0,
            // 100 and 200 ms, the command runs once near 500 ms with the value stored at 200 ms.
            if (_delayTimer != null)
            {
                _delayTimer.Stop();
                _delayTimer.Start();
                return;
            }
            PreviewValueChangedCommand?.Execute(_valueNext);
        }

        void CreateDelayTimer(DependencyPropertyChangedEventArgs e, DelaySlider slider)
        {
            // AutoReset false makes the timer fire once per Start instead of repeating.
            _delayTimer = new Timer((int)e.NewValue) { AutoReset = false };
            // Elapsed is raised on a thread-pool thread, so the command is marshalled to the
            // application dispatcher; Invoke blocks that thread until the UI thread has run it.
            _delayTimer.Elapsed += (sender, args) => Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                slider.PreviewValueChangedCommand?.Execute(slider._valueNext);
            }));
        }
        #endregion Действия
    }
}
