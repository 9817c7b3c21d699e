using Common.MVVM;
using Common.ProgressIndicator.Models;
using System.Windows;

namespace Common.ProgressIndicator.ViewModels
{
    class UIBlockerViewModel : ObservableItem
    {
        private UIBlockerModel _model;

        /// <summary>
        /// Holds the last non-minimized state seen at blocking. If no block has saved a state, it
        /// stays Normal, the enum default.
        /// </summary>
        private WindowState mainWindowState;

        private bool _isVisible;

        /// <summary>
        /// Is UI blocker Visible
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged(() => IsVisible);
            }
        }

        public UIBlockerViewModel()
        {
            Init();
        }

        private void Init()
        {
            _model = new UIBlockerModel();
            _model.UIEnabledChanged += OnUIEnabledChanged;
        }

        private void OnUIEnabledChanged(bool uiEnabled)
        {
            IsVisible = !uiEnabled;
            HandleWindowState(uiEnabled);
        }

        /// <summary>
        /// Needs Application.Current.MainWindow to be set. For example, a window that is Maximized
        /// at block and then minimized during the wait is restored to Maximized at unblock. A
        /// window that is not minimized at unblock is left as it is.
        /// </summary>
        private void HandleWindowState(bool uiEnabled)
        {
            //Store or restore WindowState
            WindowState mainWindowState = Application.Current.MainWindow.WindowState;      // Current window state

            //On Unblocking resotre Windows from minimization
            if (uiEnabled)
            {
                if (mainWindowState == WindowState.Minimized)
                {
                    Application.Current.MainWindow.WindowState = this.mainWindowState;
                }
                return;
            }

            //On Blocking, store current Windows state if not minimized
            if (mainWindowState != WindowState.Minimized)
            {
                //Saved for restoring on unblocking
                this.mainWindowState = mainWindowState;
            }

        }

    }
}
