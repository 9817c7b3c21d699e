/*
 * Backs the image menu's rotate and flip items by forwarding them to the image commands of the
 * shared mediator container. No availability state is kept here. Each getter asks the matching
 * command's CanExecute at call time, and the four change callbacks only tell the menu when to ask
 * again. Those callbacks are raised on every NavigationToModuleEvent, whatever the module.
 */
using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Prism.Events;

namespace Aurora.TopMenu.Models
{
    public class ImageMenuModel
    {
        #region Fields

        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Resolved in Init; every action and getter dereferences it.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;

        #endregion

        #region Events

        public Action CanRotateCWChanged;

        public Action CanRotateCCWChanged;

        public Action CanFlipHorizontalChanged;

        public Action CanFlipVerticalChanged;

        #endregion Events

        #region Constructors

        public ImageMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        #endregion Constructors

        #region Rotate

        /// <summary>
        /// Clockwise maps to the RotateRight command, and counter-clockwise to RotateLeft below.
        /// </summary>
        public void RotateCW()
        {
            _mediatorContainer.ImageCommands.RotateRight.Execute();
        }

        public void RotateCCW()
        {
            _mediatorContainer.ImageCommands.RotateLeft.Execute();
        }

        public void FlipVertical()
        {
            _mediatorContainer.ImageCommands.FlipVertical.Execute();
        }

        public void FlipHorizontal()
        {
            _mediatorContainer.ImageCommands.FlipHorizontal.Execute();
        }

        public bool GetCanFlipVertival()
        {
            return _mediatorContainer.ImageCommands.FlipVertical.CanExecute();
        }

        public bool GetCanFlipHorizontal()
        {
            return _mediatorContainer.ImageCommands.FlipHorizontal.CanExecute();
        }

        public bool GetCanRotateCW()
        {
            return _mediatorContainer.ImageCommands.RotateRight.CanExecute();
        }

        public bool GetCanRotateCCW()
        {
            return _mediatorContainer.ImageCommands.RotateLeft.CanExecute();
        }

        #endregion Rotate

        #region Init

        private void Init()
        {
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged);
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            // These run inside the constructor, before any delegate can be assigned, so they reach
            // no listener; the menu has to query the getters itself for the initial state.
            CanRotateCWChanged?.Invoke();
            CanRotateCCWChanged?.Invoke();
            CanFlipHorizontalChanged?.Invoke();
            CanFlipVerticalChanged?.Invoke();
        }

        #endregion Init

        #region Event handlers

        /// <summary>
        /// The module argument is ignored; any navigation prompts a fresh CanExecute query.
        /// </summary>
        private void OnNavigationToModuleChanged(NavigationToViewEnum module)
        {
            CanRotateCWChanged?.Invoke();
            CanRotateCCWChanged?.Invoke();
            CanFlipHorizontalChanged?.Invoke();
            CanFlipVerticalChanged?.Invoke();
        }

        #endregion Event handlers
    }
}
