/*
 * Tracks whether a popup is open and offers a lazily created command that opens it. The command's
 * can-execute check refuses while the left mouse button is held down, and it is evaluated whenever
 * the command is asked whether it can run.
 */
using System.Windows.Input;
using Common.MVVM;
using Prism.Commands;

namespace Common.ImageView.ViewModels
{
  public class BackgroundColorViewModel : ObservableItem
  {
    #region Private Fields

    private bool _isPopupVisible;

    #endregion

    #region Commands

    private DelegateCommand _showPopupCommand;
    
    #endregion

    #region Properties

    public bool IsPopupVisible
    {
      get => _isPopupVisible;
      set
      {
        if (_isPopupVisible != value)
        {
          _isPopupVisible = value;
          RaisePropertyChanged (() => IsPopupVisible);
        }
      }
    }

    /// <summary>
    /// Created on first access and then reused, so bindings and CanExecute queries all see the same
    /// command instance.
    /// </summary>
    public DelegateCommand ShowPopupCommand =>
      _showPopupCommand ?? 
      (_showPopupCommand = new DelegateCommand(ShowPopupCommandExecute, CanExecuteShowPopupCommand));

    #endregion

    private bool CanExecuteShowPopupCommand()
    {
      // Uses the current global mouse state, so the answer can change between two queries without
      // this view model changing.
      return !(Mouse.LeftButton == MouseButtonState.Pressed);
    }

    private void ShowPopupCommandExecute()
    {
      IsPopupVisible = true;
    }
  }
}
