/*
 * Backs a prompt that asks how to handle an existing file: overwrite, skip or keep both. Each
 * command reports its choice through the OnDialogResult callback. When the apply-all option is
 * set, the ApplyAll value is combined into the reported choice. The owner of the dialog assigns
 * the callback and acts on the value it receives.
 */
using System;
using System.Windows;
using System.Linq;
using Common.Core.Containers;
using Common.Infrastructure.Common;
using Common.MVVM;
using Common.BatchProcessing.Enums;

namespace Common.BatchProcessing.ViewModels
{
    using Prism.Commands;

    public class FileOverwriteViewModel : ObservableItem
    {

        private DelegateCommand _overwriteCommand;
        private DelegateCommand _skipCommand;
        private DelegateCommand _keepBothCommand;

        /// <summary>
        /// Plain auto-properties; changing them after binding raises no notification.
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Read when a command runs, so its value at click time decides the result.
        /// </summary>
        public bool IsApplyAll { get; set; }

        public Uri AppIcon
        {
            get
            {
                return AppStorages.AppSettings.AppIconUri;
            }
        }
        /// <summary>
        /// If no callback is assigned, the three commands do nothing.
        /// </summary>
        public Action<FileOverwriteEnum> OnDialogResult { get; set; }
        public DelegateCommand OverwriteCommand
        {
            get
            {
                return _overwriteCommand ?? (_overwriteCommand = new DelegateCommand(() =>
                {
                    RaiseOnDialogResult(FileOverwriteEnum.Overwrite);
                }));
            }
        }

        public DelegateCommand SkipCommand
        {
            get
            {
                return _skipCommand ?? (_skipCommand = new DelegateCommand(() =>
                {
                    RaiseOnDialogResult(FileOverwriteEnum.Skip);
                }));
            }
        }

        public DelegateCommand KeepBothCommand
        {
            get
            {
                return _keepBothCommand ?? (_keepBothCommand = new DelegateCommand(() =>
                {
                    RaiseOnDialogResult(FileOverwriteEnum.KeepBoth);
                }));
            }
        }

        private void RaiseOnDialogResult(FileOverwriteEnum result)
        {
            // Combined with bitwise OR; for example, Skip with IsApplyAll true reports Skip |
            // ApplyAll, so the receiver can test both parts.
            var val = (IsApplyAll) ? result | FileOverwriteEnum.ApplyAll : result;

            OnDialogResult?.Invoke(val);
        }
    }
}
