/*
 * Toolbar view model for the linear gradient mode. It passes apply, cancel and mask edits from the
 * view to LinearGradientModel, and mask edits always name the current layout's ID. The constructor
 * hooks ApplyCommandExecute into the shared GradientDone mediator action, so that trigger saves
 * the same way the Apply button does. OnNavigateTo must run before any mask command because it
 * supplies the layers manager and subscribes to layout, show-mask and mask-change events.
 * OnNavigateFrom drops those subscriptions. Mask visibility decides whether the model streams mask
 * updates, and an edit restarts that stream only while the mask is shown.
 */
using Common.Core;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.LinearGradient.Models;
using Common.MVVM;
using Prism.Commands;
using Prism.Events;
using System;
using System.Windows.Input;

namespace Common.LinearGradient.ViewModels
{
    class ToolBarViewModel : ObservableItem
    {
        /// <summary>
        /// Taken from the shared event container at construction and used to subscribe and
        /// unsubscribe in the navigation methods.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        private LinearGradientModel _gradientModel;
        /// <summary>
        /// Null until OnNavigateTo receives a document; mask commands read CurrentLayout from it,
        /// so they throw if it is still unset.
        /// </summary>
        private ILayersManager _layersManager;

        /// <summary>
        /// Tokens from OnNavigateTo, handed back in OnNavigateFrom to end each subscription.
        /// </summary>
        private SubscriptionToken _eventTokenCurrentLayoutChanged;
        private SubscriptionToken _eventTokenShowMask;
        private SubscriptionToken _eventTokenLayerMaskChanged;
        private SubscriptionToken _eventTokenFilterMaskChanged;

        private string _selectedLayoutName;
        private bool _isSubtract;
        private bool _isMaskVisible;
        private NavigationToViewEnum _currentMaskMode;

        /// <summary>
        /// Set in Init; it supplies the CanExecute functions of the mask commands and receives the
        /// GradientDone action.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;

        private DelegateCommand _applyCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _invertMaskCommand;
        private DelegateCommand _fillMaskCommand;
        private DelegateCommand _copyMaskCommand;
        private DelegateCommand _pasteMaskCommand;

        /// <summary>
        /// Raised after the mask is hidden and the model has stopped sending mask updates.
        /// </summary>
        public event Action UpdateMask;
        public event Action ReinitControl;
        /// <summary>
        /// Raised with the new visibility before the model starts or stops sending mask updates.
        /// </summary>
        public event Action<bool> MaskVisibilityChanged;

        public ToolBarViewModel(LinearGradientModel gradientModel)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _gradientModel = gradientModel;
            Init();
        }

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public NavigationToViewEnum CurrentMaskMode
        {
            get { return _currentMaskMode; }
            set
            {
                _currentMaskMode = value;
                RaisePropertyChanged(() => CurrentMaskMode);
            }
        }

        #region Properties

        public string SelectedLayoutName
        {
            get { return _selectedLayoutName; }
            set
            {
                _selectedLayoutName = value;
                RaisePropertyChanged(() => SelectedLayoutName);
            }
        }

        public bool IsSubtract
        {
            get { return _isSubtract; }
            set
            {
                // The equality guard keeps a repeated value from switching the model's mode and
                // restarting the mask stream again.
                if (_isSubtract == value)
                {
                    return;
                }

                _isSubtract = value;
                UpdateIsSubtract(value);
                RaisePropertyChanged(() => IsSubtract);
            }
        }

        public bool IsMaskVisible
        {
            get { return _isMaskVisible; }
            set
            {
                if (_isMaskVisible == value)
                {
                    return;
                }

                // Stored before UpdateMaskVisibility runs, so MaskVisibilityChanged handlers that
                // read IsMaskVisible see the new value.
                _isMaskVisible = value;
                UpdateMaskVisibility(value);
                RaisePropertyChanged(() => IsMaskVisible);
            }
        }

        public DelegateCommand ApplyCommand
        {
            get
            {
                // Created on first read and cached, so the same instance is returned each time.
                return _applyCommand ?? (_applyCommand = new DelegateCommand(ApplyCommandExecute));
            }
        }

        public DelegateCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelCommandExecute));
            }
        }

        /// <summary>
        /// Unlike the other mask commands it has no CanExecute function, and it raises
        /// ReinitControl after clearing and redrawing.
        /// </summary>
        public DelegateCommand ClearMaskCommand =>
            new DelegateCommand(() =>
            {
                _gradientModel.ClearMask(_layersManager.CurrentLayout.ID);
                RedrawMask();
                RaiseReinitControl();
            });

        public DelegateCommand InvertMaskCommand
        {
            get
            {
                // CanExecute comes from the mediator's InvertMask entry; the command is cached
                // after its first read.
                return _invertMaskCommand ?? (_invertMaskCommand = new DelegateCommand(() =>
                {
                    _gradientModel.InvertMask(_layersManager.CurrentLayout.ID);
                    RedrawMask();
                },
                                                                  _mediatorContainer.MaskCommands.InvertMask.FunctionCanExecute));
            }
        }

        public DelegateCommand FillMaskCommand
        {
            get
            {
                return _fillMaskCommand ?? (_fillMaskCommand = new DelegateCommand(() =>
                {
                    _gradientModel.FillMask(_layersManager.CurrentLayout.ID);
                    RedrawMask();
                },
                                                               _mediatorContainer.MaskCommands.FillMask.FunctionCanExecute));
            }
        }

        public DelegateCommand CopyMaskCommand
        {
            get
            {
                return _copyMaskCommand ?? (_copyMaskCommand = new DelegateCommand(() =>
                {
                    _gradientModel.CopyMask(_layersManager.CurrentLayout.ID);
                    RedrawMask();
                },
                                                               _mediatorContainer.MaskCommands.CopyMask.FunctionCanExecute));
            }
        }

        public DelegateCommand PasteMaskCommand
        {
            get
            {
                return _pasteMaskCommand ?? (_pasteMaskCommand = new DelegateCommand(() =>
                {
                    _gradientModel.PasteMask(_layersManager.CurrentLayout.ID);
                    RedrawMask();
                },
                                                                _mediatorContainer.MaskCommands.PasteMask.FunctionCanExecute));
            }
        }

        public ICommand InvertMaskVisibilityCommand => new DelegateCommand(InvertMaskVisibility);

        #endregion

        /// <summary>
        /// Stops and then restarts the model's mask stream so an edited mask is sent again; does
        /// nothing while the mask is hidden.
        /// </summary>
        public void RedrawMask()
        {
            if (IsMaskVisible)
            {
                _gradientModel.StopReceiveMask();
                _gradientModel.StartReceiveMask();
            }
        }

        private void Init()
        {
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // Lets the mediator's GradientDone trigger save and leave exactly as ApplyCommand
            // does.
            _mediatorContainer.ModesCommands.GradientDone.ActionExecute = new Action(ApplyCommandExecute);
        }

        private void ApplyCommandExecute()
        {
            // With no model nothing is saved, yet navigation to the retouch panel still runs.
            _gradientModel?.SaveGradient(true);
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.RetouchPanel);
        }

        private void CancelCommandExecute()
        {
            _gradientModel?.CancelGradient();
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.RetouchPanel);
        }

        private void OnLayoutChanged(ILayout layout)
        {
            // A null layout sets the shown name to null.
            SelectedLayoutName = layout?.Name;
        }

        private void UpdateIsSubtract(bool isSubtract)
        {
            if (_gradientModel == null)
            {
                return;
            }

            _gradientModel.SetSubtractMode(isSubtract);

            // Starts the mask stream so the new mode shows at once; while the mask is hidden, only
            // the mode changes.
            if (_isMaskVisible)
            {
                _gradientModel.StartReceiveMask();
            }
        }

        private void UpdateMaskVisibility(bool isMaskVisible)
        {
            // With no model no visibility events are raised, though the setter has already stored
            // the new value.
            if (_gradientModel == null)
            {
                return;
            }

            RaiseMaskVisibilityChanged(isMaskVisible);
            if (isMaskVisible)
            {
                _gradientModel.StartReceiveMask();
            }
            else
            {
                _gradientModel.StopReceiveMask();
                // Tells the view to refresh now that the model no longer sends mask updates.
                RaiseUpdateMask();
            }
        }

        private void RaiseUpdateMask()
        {
            UpdateMask?.Invoke();
        }

        private void RaiseReinitControl()
        {
            ReinitControl?.Invoke();
        }

        private void RaiseMaskVisibilityChanged(bool maskVisibility)
        {
            MaskVisibilityChanged?.Invoke(maskVisibility);
        }

        internal void OnNavigateTo(IImageDocument document)
        {
            // A null document leaves the manager unset and subscribes to nothing.
            if (document == null)
            { 
                return;
            }

            _layersManager = document.LayersManager;

            // The setter has no equality check, so setting Unknown first gives listeners a change
            // into GraduatedFilter even when that was already the value.
            CurrentMaskMode = NavigationToViewEnum.Unknown;
            CurrentMaskMode = NavigationToViewEnum.GraduatedFilter;
            _eventTokenCurrentLayoutChanged = _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnLayoutChanged);
            _eventTokenShowMask = _eventAggregator.GetEvent<ShowMask>().Subscribe(ShowMask);
            _eventTokenLayerMaskChanged = _eventAggregator.GetEvent<LayerMaskChanged>().Subscribe(parameters =>
            {
                UpdateBrushMenuAvalaibility();
            });
            _eventTokenFilterMaskChanged = _eventAggregator.GetEvent<FilterMaskChanged>().Subscribe(parameters =>
            {
                UpdateBrushMenuAvalaibility();
            });

            // Shows the current layout's name right away instead of waiting for the next
            // CurrentLayoutChanged event.
            OnLayoutChanged(_layersManager?.CurrentLayout);

            // Visibility persists across navigation, so a mask shown on the previous visit starts
            // streaming again.
            if (_isMaskVisible)
            {
                _gradientModel.StartReceiveMask();
            }

            // Refreshes mask-command availability for the newly opened document.
            UpdateBrushMenuAvalaibility();
        }

        private void ShowMask(bool isShow)
        {
            IsMaskVisible = isShow;
        }

        internal void OnNavigateFrom()
        {
            // Each OnNavigateTo creates new subscriptions, so it must be paired with this call to
            // avoid duplicate handlers.
            _eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(_eventTokenCurrentLayoutChanged);
            _eventAggregator.GetEvent<ShowMask>().Unsubscribe(_eventTokenShowMask);
            _eventAggregator.GetEvent<LayerMaskChanged>().Unsubscribe(_eventTokenLayerMaskChanged);
            _eventAggregator.GetEvent<FilterMaskChanged>().Unsubscribe(_eventTokenFilterMaskChanged);
        }

        private void InvertMaskVisibility()
        {
            IsMaskVisible = !IsMaskVisible;
        }


        /// <summary>
        /// Re-queries CanExecute on the mask commands so toolbar buttons follow mask changes
        /// reported by LayerMaskChanged and FilterMaskChanged.
        /// </summary>
        private void UpdateBrushMenuAvalaibility()
        {
            FillMaskCommand.RaiseCanExecuteChanged();
            ClearMaskCommand.RaiseCanExecuteChanged();
            CopyMaskCommand.RaiseCanExecuteChanged();
            PasteMaskCommand.RaiseCanExecuteChanged();
            InvertMaskCommand.RaiseCanExecuteChanged();
        }
    }
}
