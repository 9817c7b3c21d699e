/*
 * Drives the export dialog for one image document. It builds an ExportDialogModel from the
 * document and seeds a ParametersViewModel with the image size and the document's file path. It
 * also exposes the commands the view binds to. Export closes the window, asks before overwriting
 * an existing target file, then hands the collected ExportParameters and the document's image path
 * to the model. Other commands pick the output folder, filter typed text to digits, clamp the
 * resolution and cancel. The export command is disabled while the requested width or height
 * exceeds 15000, and is re-checked on every resize-parameter change.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Common.Core.Interfaces;
using Common.ExportDialog.Models;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using System.Windows.Input;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Common.ExportDialog.ViewModels
{
    public class ExportDialogViewModel : ObservableItem
    {
        ExportDialogModel _exportDialogModel;

        /// <summary>
        /// Throws on a null document because Init immediately builds the model from it.
        /// </summary>
        public ExportDialogViewModel(IImageDocument document)
        {
            if (document == null)
                throw new Exception("document is null");

            _document = document;
            Init();
        }

        ParametersViewModel _parameters;
        

        public ParametersViewModel Parameters
        {
            get { return _parameters; }
            set
            {
                _parameters = value;
                RaisePropertyChanged(() => Parameters);
            }
        }

        IImageDocument _document;

        DelegateCommand _selectFolderCommand;
        /// <summary>
        /// Each command below is created on first access and cached in its field, so the view and
        /// the RaiseCanExecuteChanged calls work on the same instance.
        /// </summary>
        public DelegateCommand SelectFolderCommand
        {
            get
            {
                return _selectFolderCommand ?? (_selectFolderCommand = new DelegateCommand(SelectFolderCommandExecute));
            }
        }

        DelegateCommand<Window> _cancelCommand;
        public DelegateCommand<Window> CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new DelegateCommand<Window>(CancelCommandExecute));
            }
        }

        DelegateCommand<Window> _exportCommand;
        public DelegateCommand<Window> ExportCommand
        {
            get
            {
                return _exportCommand ??
                    (_exportCommand = new DelegateCommand<Window>(ExportCommandExecute, ExportCommandCanExecute));
            }
        }

        DelegateCommand<TextCompositionEventArgs> _previewTextInputCommand;
        public DelegateCommand<TextCompositionEventArgs> PreviewTextInputCommand
        {
            get
            {
                return _previewTextInputCommand ?? (_previewTextInputCommand = new DelegateCommand<TextCompositionEventArgs>
                    (PreviewTextInputCommandExecute));
            }
        }

        DelegateCommand _сheckResolutionValueCommand;
        public DelegateCommand CheckResolutionValueCommand
        {
            get
            {
                return _сheckResolutionValueCommand ?? (_сheckResolutionValueCommand = new DelegateCommand(CheckResolutionValueCommandExecute));
            }
        }

        void Init()
        {
            _exportDialogModel = new ExportDialogModel(_document);
            // Gives the model the same Yes/No overwrite prompt that ExportSingleImage uses.
            _exportDialogModel.RequestOverwrite = RequestOverwriteSingle;
            var size = _exportDialogModel.GetImageSize();
            _parameters = new ParametersViewModel(size.Width, size.Height);
            // Any change in the resize parameters re-runs ExportCommandCanExecute, which keeps the
            // 15000 size limit current in the view.
            _parameters.ResizeParameters.PropertyChanged += (s, e) => ExportCommand.RaiseCanExecuteChanged();
            var path = _exportDialogModel.GetFilePath();
            // Without a path from the model, the file name and folder keep the defaults that
            // ParametersViewModel loaded.
            if (!string.IsNullOrEmpty(path))
            {
                _parameters.SetOriginalFileName(path);
                _parameters.FileLocationPath = System.IO.Path.GetDirectoryName(path);
            }
        }

        void SetFormat(string format)
        {
            ExportCommand.RaiseCanExecuteChanged();
        }

        void SelectFolderCommandExecute()
        {
            SelectDirectoryName();
        }

        void SelectDirectoryName()
        {
            var folderDialog = new FolderBrowserDialog();

            // Preselects the folder of the current target path only when that folder still exists.
            // The location changes only when the user confirms with OK.
            var filePath = _parameters.FilePath;
            if (!string.IsNullOrEmpty(filePath))
            {
                var directory = Path.GetDirectoryName(filePath);
                if (Directory.Exists(directory))
                {
                    folderDialog.SelectedPath = directory;
                }
            }

            if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _parameters.FileLocationPath = folderDialog.SelectedPath;
            }
        }

        void CancelCommandExecute(Window window)
        {
            window.Close();
            window = null;
            _exportDialogModel.CloseDialog();
        }

        async void ExportCommandExecute(Window window)
        {
            // The window is closed first, so the overwrite prompt and the export run after the
            // dialog is gone.
            window.Close();
            window = null;
            await ExportSingleImage(_document);
        }

        bool ExportCommandCanExecute(Window window)
        {
            // Each dimension may be at most 15000. For example, 15000 x 8000 enables export, while
            // 15001 x 100 disables it.
            return !(Parameters.ResizeParameters.Width > 15000 || Parameters.ResizeParameters.Height > 15000);
        }

        async Task ExportSingleImage(IImageDocument document)
        {
            var exportParameters = _parameters.AsExportParameters();

            // Short-circuit: the overwrite prompt appears only when a file already exists at
            // FilePath, and a No answer skips the export entirely.
            if (!File.Exists(_parameters.FilePath) || RequestOverwriteSingle())
            {
                exportParameters.FilePathOriginalMiddle = document.ImagePath;
                await _exportDialogModel.ExportImage(exportParameters);
            }
        }

        bool RequestOverwriteSingle()
        {
            return System.Windows.MessageBox.Show(TranslatorExtension.Translate("The file with the same name already exists. Do you want to overwrite it?"), 
                TranslatorExtension.Translate("Overwrite existing file?"), MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        static bool IsTextNumeric(string str)
        {
            // [^0-9] matches any character that is not an ASCII digit. So "42" is numeric, "4a" is
            // not, and an empty string counts as numeric.
            Regex reg = new Regex("[^0-9]");
            return !reg.IsMatch(str);
        }

        void PreviewTextInputCommandExecute(TextCompositionEventArgs args)
        {
            // Setting Handled blocks the typed text, so only digit input reaches the bound
            // control.
            args.Handled = !IsTextNumeric(args.Text);
        }

        void CheckResolutionValueCommandExecute()
        {
            // Clamps Resolution into the range 1 to 10000. For example, 0 becomes 1, 12000 becomes
            // 10000, and 300 is left unchanged.
            if (_parameters.Resolution < 1)
            {
                _parameters.Resolution = 1;
            }
            if (_parameters.Resolution > 10000)
            {
                _parameters.Resolution = 10000;
            }
        }
    }
}
