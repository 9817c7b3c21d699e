/*
 * Drives the dodge-and-burn filter through an Amount slider and a painting toggle.
 * StartPaintingCommand and the shared Done command both call the model's TogglePainting; Done
 * calls it only while painting mode is already on. IsStartPaintChecked copies the model's mode
 * once in Init. It is reset to false when the current layer changes or when navigation moves to
 * any view other than None. Those resets change only the checked state held here, not the model's
 * mode.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using System.Linq.Expressions;
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;
    using Common.Core.Events.DocumentEvents;
    using Common.Core.Interfaces;
    using Common.Infrastructure.Enums;
    using Common.Infrastructure.Events.Navigation;
    using Common.Infrastructure.Logics;
    using Common.Infrastructure.Mediators;
    using Prism.Events;
    using Prism.Commands;

    public class DodgeBurnViewModel : BaseFilterViewModel {
        #region Fields

        private readonly IEventAggregator _eventAggregator;
        private DodgeBurn _model;
        private bool? _isStartPaintChecked;
        private DelegateCommand _startPaintingCommand;

        #endregion

        #region Constructors

        public DodgeBurnViewModel(DodgeBurn model) {
            _model = model;

            // The event aggregator is taken from a static container, and Init subscribes through
            // it, so it has to be assigned before Init runs.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            this.Init();
        }

        #endregion

        public override FilterModel GetModel() {
            return _model;
        }

        #region Properties

        public SliderViewModel Amount {
            get; set;
        }

        /// <summary>
        /// Every assignment raises PropertyChanged, even when the value is unchanged.
        /// </summary>
        public bool? IsStartPaintChecked {
            get => _isStartPaintChecked;
            set {
                _isStartPaintChecked = value;
                RaisePropertyChanged(() => this.IsStartPaintChecked);
            }
        }

        #endregion

        #region Commands

        public DelegateCommand StartPaintingCommand {
            // Created on first access and reused afterwards.
            get { return _startPaintingCommand ?? (_startPaintingCommand = new DelegateCommand(this.StartPaintingCommandExecute)); }
        }

        #endregion

        #region Methods

        private void Init() {
            Amount = new SliderViewModel(_model.Amount);
            IsStartPaintChecked = _model.IsDodgeBurnMode;

            // Passing false for keepSubscriberReferenceAlive makes Prism hold the subscriber
            // weakly, so these subscriptions do not keep the view model alive; handlers run on the
            // UI thread.
            _eventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread, false);

            // Done (the Enter key) only leaves painting; it never starts it.
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ModesCommands.DodgeAndBurnDone.ActionExecute = () => { if (_model.IsDodgeBurnMode) _model.TogglePainting(); };
        }

        /// <summary>
        /// Flips the model's mode in either direction and does not set IsStartPaintChecked itself.
        /// </summary>
        private void StartPaintingCommandExecute() {
            _model.TogglePainting();
        }


        private void OnCurrentLayerChanged(ILayer layer) {
            this.IsStartPaintChecked = false;
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum view) {
            // Navigation to None is ignored, so only a move to an actual view clears the checked
            // state.
            if(view != NavigationToViewEnum.None) {
                this.IsStartPaintChecked = false;
            }
        }

        #endregion
    }
}
