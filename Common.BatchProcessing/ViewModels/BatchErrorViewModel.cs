/*
 * Backs the error screen shown during batch processing: a fixed 291 by 125 view without a header,
 * whose single back command hands the current batch data to the ErrorList screen through the
 * NavgateTo delegate. The data is set by the constructor and replaced on each OnNavigateTo call.
 */
using System.Runtime.CompilerServices;
using Common.Core.Containers;
using Common.Localizer.Helpers;
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.ViewModels.Base;

namespace Common.BatchProcessing.ViewModels
{
    using Prism.Commands;

    public class BatchErrorViewModel : BatchBaseViewModel
    {

        private DelegateCommand _backToAppCommand;
        private string _backButtonText;
        private BatchData _data;

        /// <summary>
        /// The button text is built once by translating the source string and then replacing its
        /// app-name placeholder.
        /// </summary>
        public BatchErrorViewModel(BatchData data)
        {

            this.Width = 291;
            this.Height = 125;
            this.IsShowHeader = false;
            _data = data;
            _backButtonText = "Back to <AppName>".Translate().ReplaceAppName();
        }

        public DelegateCommand BackToAppCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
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

        public override bool IsRawDevelopApply
            => false;

        public override void OnClose()
        {

        }

        public override void OnNavigateTo(BatchData data)
        {
            this._data = data;
        }

        private void BackToApp()
        {
            // The delegate is copied to a local so the null check and the call use the same
            // reference.
            var e = this.NavgateTo;

            // If no handler is attached, nothing happens.
            e?.Invoke(Enums.BatchNavigationEnum.ErrorList, this._data);
        }

    }
}
