/*
 * Backs the error list window, which shows the full path of every image in every bracket of the
 * batch data. The list is filled once in the constructor through Init. Init also resolves the
 * command mediator that Close uses to shut the batch down.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Common.Core.Containers;
using Common.Localizer.Helpers;
using Common.Infrastructure.Common;
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.ViewModels.Base;
using Common.Infrastructure.Mediators;
using Common.BatchProcessing.Models;

namespace Common.BatchProcessing.ViewModels
{
    using Prism.Commands;

    public class ErrorListViewModel : BatchBaseViewModel
    {

        private BatchData _data;
        private ObservableCollection<string> _unprocessed;
        private DelegateCommand _closeCommand;
        private ICommonCommandMediatorContainer _mediatorContainer;
        public DelegateCommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new DelegateCommand(Close));
            }
        }

        public ErrorListViewModel(BatchData data)
        {
            // Larger than the 291 by 125 finish and error screens, and shows a header.
            this.Width = 700;
            this.Height = 420;
            this.IsShowHeader = true;
            _data = data;
            _unprocessed = new ObservableCollection<string>();
            // Init runs only here, so the list reflects the data given at construction.
            Init();
        }

        public ObservableCollection<string> Unprocessed
        {
            get
            {
                return _unprocessed;
            }
            // Replacing the whole collection raises a change notification; adding items to it
            // relies on the collection's own notifications.
            set
            {
                _unprocessed = value;
                this.RaisePropertyChanged(() => Unprocessed);
            }
        }

        public override bool IsRawDevelopApply => false;

        public override void OnNavigateTo(BatchData data)
        {
            // Only the field is replaced; Unprocessed is not rebuilt from the new data.
            this._data = data;
        }

        private void Init()
        {
            // Flattens brackets in order; two brackets with three and two images give five
            // entries, and duplicate paths are kept.
            foreach (var bracket in _data.Brackets)
            {
                foreach (var img in bracket.Images)
                {
                    Unprocessed.Add(img.FullName);
                }
            }

            // Resolved after the loop; Close relies on it, so a failure while listing images
            // leaves it unset.
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
        }
        private void Close()
        {
            _mediatorContainer.BatchCommands.CloseBatch.Execute();
        }

        public override void OnClose()
        {

        }
    }
}
