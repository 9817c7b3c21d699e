/*
 * Opens a popup through a Prism command: executing it sets IsPopupVisible to true, and the setter
 * notifies bindings only on a real change. The command is created on first access, and it counts
 * as executable only while the left mouse button is not pressed.
 */
using System.Windows.Input;
using Common.MVVM;
using Prism.Commands;

namespace Common.GLImageView.ViewModels
{
    public class BackgroundColorViewModel : ObservableItem
    {
        private bool _isPopupVisible;

        private DelegateCommand _showPopupCommand;

        public bool IsPopupVisible
        {
            get { return _isPopupVisible; }
            set
            {
                // Skipping equal values avoids a redundant change notification.
                if (_isPopupVisible != value)
                {
                    _isPopupVisible = value;
                    RaisePropertyChanged(() => IsPopupVisible);
                }
            }
        }

        public DelegateCommand ShowPopupCommand
        {
            get
            {
                // Built once, so every later read returns the same command instance.
                if (_showPopupCommand == null)
                {
                    _showPopupCommand = new DelegateCommand(ShowPopupCommandExecute,
                        CanExecuteShowPopupCommand);
                }
                return _showPopupCommand;
            }
        }

        private bool CanExecuteShowPopupCommand()
        {
            // Reads the live mouse state each time CanExecute is evaluated.
            return Mouse.LeftButton != MouseButtonState.Pressed;
        }

        private void ShowPopupCommandExecute()
        {
            // The command only opens the popup; setting it back to false goes through the public
            // setter.
            IsPopupVisible = true;
        }
    }
}
