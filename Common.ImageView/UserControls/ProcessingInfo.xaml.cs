/*
 * Turns a requested busy flag into a delayed, debounced visible flag. Setting
 * IsProcessingInfoVisible, or changing ProcessingInfoText, only starts timers, and
 * ActualIsProcessingInfoVisible changes when they tick. A show takes effect 300 ms after the
 * request, and a hide takes effect 600 ms after the false request. Both DispatcherTimers run on
 * the UI dispatcher, and whichever ticks first stops both.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using Common.Localizer.Helpers;

namespace Common.ImageView.UserControls
{
    /// <summary>
    /// Interaction logic for ProcessingInfo.xaml
    /// </summary>
    public partial class ProcessingInfo : UserControl
    {
        /// <summary>
        /// Translated once when the type is first used and shared by every instance as the default
        /// text.
        /// </summary>
        private static readonly string ImageProcessingText = TranslatorExtension.Translate("Image Processing...");

        public static readonly DependencyProperty ProcessingInfoTextProperty
            = DependencyProperty.Register("ProcessingInfoText", typeof (string), typeof(ProcessingInfo),
                                            new UIPropertyMetadata(ImageProcessingText, OnProcessingInfoTextChanged));

        public static readonly DependencyProperty IsProcessingInfoVisibleProperty
             = DependencyProperty.Register("IsProcessingInfoVisible", typeof(bool), typeof(ProcessingInfo),
                                            new UIPropertyMetadata(false, OnIsProcessingInfoVisibleChanged));

        /// <summary>
        /// The delayed result of the timers, with a private setter, unlike IsProcessingInfoVisible,
        /// which only starts them.
        /// </summary>
        public static readonly DependencyProperty ActualIsProcessingInfoVisibleProperty
            = DependencyProperty.Register("ActualIsProcessingInfoVisible", typeof (bool), typeof(ProcessingInfo),
                                            new UIPropertyMetadata(false));

        /// <summary>
        /// Delay before showing, so short operations never show the indicator.
        /// </summary>
        readonly TimeSpan ShowUpTimeout = TimeSpan.FromMilliseconds(300);
        /// <summary>
        /// Delay between a false request and the hide.
        /// </summary>
        readonly TimeSpan StayVisibleTimeout = TimeSpan.FromMilliseconds(600);
        private DispatcherTimer _showUpTimer;
        private DispatcherTimer _stayVisibleTimer;

        public ProcessingInfo()
        {
            InitializeComponent();
            Init();
        }

        public string ProcessingInfoText
        {
            get { return (string)GetValue(ProcessingInfoTextProperty); }
            set { SetValue(ProcessingInfoTextProperty, value); }
        }

        public bool IsProcessingInfoVisible
        {
            get { return (bool)GetValue(IsProcessingInfoVisibleProperty); }
            set { SetValue(IsProcessingInfoVisibleProperty, value); }
        }

        public bool ActualIsProcessingInfoVisible
        {
            get { return (bool)GetValue(ActualIsProcessingInfoVisibleProperty); }
            private set { SetValue(ActualIsProcessingInfoVisibleProperty, value); }
        }

        /// <summary>
        /// Starts the show-up timer whatever IsProcessingInfoVisible holds, so a text change alone
        /// makes the control visible after 300 ms.
        /// </summary>
        private static void OnProcessingInfoTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ProcessingInfo).StartShowUp();
        }

        private static void OnIsProcessingInfoVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = d as ProcessingInfo;
            if ((bool)e.NewValue)
            {
                window.StartShowUp();
            }
            else
            {
                window.StartHide();
            }
        }

        private void Init()
        {
            _showUpTimer = new DispatcherTimer();
            _showUpTimer.Interval = ShowUpTimeout;
            _showUpTimer.Tick += ShowUpTimerTick;

            _stayVisibleTimer = new DispatcherTimer();
            _stayVisibleTimer.Interval = StayVisibleTimeout;
            _stayVisibleTimer.Tick += StayVisibleTimerTick;
        }

        /// <summary>
        /// Stopping the stay timer cancels a pending hide. For example, true at 0, false at 100 and
        /// true at 200 show the control at 500, and the hide due at 700 never runs.
        /// </summary>
        private void ShowUpTimerTick(object sender, EventArgs e)
        {
            _showUpTimer.Stop();
            _stayVisibleTimer.Stop();

            ShowProcessingInfo();
        }

        private void StayVisibleTimerTick(object sender, EventArgs e)
        {
            _showUpTimer.Stop();
            _stayVisibleTimer.Stop();

            HideProcessingInfo();
        }

        private void StartShowUp()
        {
            // Not restarting a running timer keeps repeated requests from pushing the show back.
            if (!_showUpTimer.IsEnabled)
            {
                _showUpTimer.Start();
            }
        }

        private void StartHide()
        {
            // Cancels a show not yet due, so a true request shorter than 300 ms never shows the
            // control.
            if(!IsProcessingInfoVisible)
            {
                _showUpTimer.Stop();
            }

            // For example, true at 0 shows the control at 300, and false at 500 hides it at 1100.
            if (IsProcessingInfoVisible || !_stayVisibleTimer.IsEnabled)
            {
                _stayVisibleTimer.Start();
            }
        }

        private void ShowProcessingInfo()
        {
            // Skips setting the property when it is already true.
            if (ActualIsProcessingInfoVisible)
            {
                return;
            }
            SetValue(ActualIsProcessingInfoVisibleProperty, true);
        }

        private void HideProcessingInfo()
        {
            SetValue(ActualIsProcessingInfoVisibleProperty, false);
        }
    }
}
