/*
 * Builds a save dialog that appends the extension and starts with an empty folder and file name,
 * using the filter string the caller supplies.
 */
using System.Windows.Forms;

namespace Common.Infrastructure.Common
{
    public static class SaveFileDialogHelper
    {
        public static SaveFileDialog CreateSaveDialog(string extensionFilter)
        {
            return new SaveFileDialog()
            {
                AddExtension = true,
                Filter = extensionFilter,
                InitialDirectory = string.Empty,
                FileName = string.Empty
            };
        }
    }
}
