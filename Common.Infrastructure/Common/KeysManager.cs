/*
 * Base for view models that react to key presses and releases. Derived classes implement the two
 * handlers, and the view binds to the two commands, which pass KeyEventArgs on to them. Each
 * command is built the first time it is read and then cached, and a property change is raised at
 * that moment so that bindings pick it up.
 */
using Common.Infrastructure.Logics;
using Common.MVVM;
using Prism.Commands;
using Prism.Events;
using System.Windows.Input;

namespace Common.Infrastructure.Common
{
    public abstract class KeysManager : ObservableItem
    {
        protected IEventAggregator _eventAggregator;
        protected KeysManager()
        {
            // The aggregator is taken from the shared event container during construction, so
            // derived classes can publish key-driven events without being given one.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        private DelegateCommand<KeyEventArgs> _lastKeyDownChangedCommand;
        public DelegateCommand<KeyEventArgs> LastKeyDownChangedCommand
        {
            get
            {
                if (_lastKeyDownChangedCommand != null)
                    return _lastKeyDownChangedCommand;

                _lastKeyDownChangedCommand = new DelegateCommand<KeyEventArgs>(LastKeyDownChanged);
                RaisePropertyChanged(() => LastKeyDownChangedCommand);

                return _lastKeyDownChangedCommand;
            }
        }

        protected abstract void LastKeyDownChanged(KeyEventArgs args);

        private DelegateCommand<KeyEventArgs> _lastKeyUpChangedCommand;
        public DelegateCommand<KeyEventArgs> LastKeyUpChangedCommand
        {
            get
            {
                if (_lastKeyUpChangedCommand != null)
                    return _lastKeyUpChangedCommand;

                _lastKeyUpChangedCommand = new DelegateCommand<KeyEventArgs>(LastKeyUpChanged);
                RaisePropertyChanged(() => LastKeyUpChangedCommand);

                return _lastKeyUpChangedCommand;
            }
        }

        protected abstract void LastKeyUpChanged(KeyEventArgs args);
    }
}
