/*
 * Backs the completion screen of a batch run. It has two actions: open the export directory named
 * in the batch settings, or close the batch through the shared command mediator. The mediator is
 * resolved once in the constructor. The batch data can be replaced later through OnNavigateTo.
 */
using System.Runtime.CompilerServices;
using Common.Core.Containers;
using Common.Infrastructure.Common;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.BatchProcessing.ViewModels.Base;

namespace Common.BatchProcessing.ViewModels
{
    using Prism.Commands;

    using Common.BatchProcessing.DataModels;

    public class BatchFinishViewModel : BatchBaseViewModel
    {

        private DelegateCommand _showInFolderCommand;
        private DelegateCommand _backToAppCommand;
        private string _backButtonText;
        private BatchData _data;
        private ICommonCommandMediatorContainer _mediatorContainer;

        public BatchFinishViewModel(BatchData data)
        {

            this.Width = 291;
            this.Height = 125;
            this.IsShowHeader = false;
            _data = data;
            _backButtonText = "Back to <AppName>".Translate().ReplaceAppName();

            // BackToApp depends on this lookup, so the mediator must be registered before the view
            // model is constructed.
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
        }

        public DelegateCommand ShowInFolderCommand
        {
            get
            {
                return _showInFolderCommand ?? (_showInFolderCommand = new DelegateCommand(ShowInFolder));
            }
        }

        public DelegateCommand BackToAppCommand
        {
            get
            {
                return _backToAppCommand ?? (_backToAppCommand = new DelegateCommand(BackToApp));
            }
        }

        public string BackButtonText
        {
            get
            {
                return _backButtonText;
            }
        }

        /// <summary>
        /// This returns true, while the error and error-list views return false.
        /// </summary>
        public override bool IsRawDevelopApply => true;

        private void ShowInFolder()
        {
            // This dereferences _data.Settings.NamingSettings, so the current data must carry
            // settings with an export directory.
            FileSystemHelper.DirectoryOpen(_data.Settings.NamingSettings.ExportDirectory);
        }

        private void BackToApp()
        {
            // Unlike the error screen, this does not navigate to another screen; it executes the
            // mediator's CloseBatch command.
            _mediatorContainer.BatchCommands.CloseBatch.Execute();
        }

        public override void OnNavigateTo(BatchData data)
        {
            this._data = data;
        }

        public override void OnClose()
        {

        }

    }
}
