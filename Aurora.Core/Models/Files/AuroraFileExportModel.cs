/*
 * Shows the export dialog for the current Aurora image document as a modal window owned by the
 * main window. The work goes through the synchronous Dispatcher.Invoke, so it runs on the UI
 * thread and Execute returns only after the dialog closes. With no current document, nothing is
 * shown.
 */
using Aurora.Core.Documents;
using Common.Core.Interfaces;
using Common.Core.Models.Files;
using Common.ExportDialog.ViewModels;
using Common.ExportDialog.Views;
using System.Windows;
using Common.Localizer;

namespace Aurora.Core.Models.Files
{
    public class AuroraFileExportModel : FileExportModel
    {
        public override void Execute()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var doc = AuroraImageDocumentContainer.Instance.CurrentImageDocument;
                if (doc == null) return;
                var window = new ExportDialogView();
                var vm = new ExportDialogViewModel(doc);
                window.DataContext = vm;
                window.Owner = Application.Current.MainWindow;
                window.ShowDialog();
                return;
            });
        }
    }
}
