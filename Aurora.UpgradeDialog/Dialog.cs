using System.IO;
using System.Windows;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;

namespace Aurora.UpgradeDialog
{
    /// <summary>
    /// Notices shown when a file cannot be opened: a RAW file without the RAW permission of the
    /// edition, or a set of images the HDR loader turned down.
    /// </summary>
    public static class Dialog
    {
        /// <summary>
        /// True when the file is RAW and this edition may not load RAW files: the notice has been
        /// shown and the caller must not open the file. Any other file gives false at once.
        /// </summary>
        public static bool ShowRawIfNecessary(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !ImageFileTypes.IsRawExtension(Path.GetExtension(fileName)))
            {
                return false;
            }

            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.LoadRAWImages))
            {
                return false;
            }

            MessageBox.Show("The photo you are trying to open is a RAW file, which is not supported in this edition.".Translate());
            return true;
        }

        /// <summary>
        /// Shows the loader's message; the error picks the caption.
        /// </summary>
        public static void Show(HDRPathesErrorEnum error, string message)
        {
            string caption = error == HDRPathesErrorEnum.FilesNotFound
                ? "Files not found".Translate()
                : "Unsupported images".Translate();

            MessageBox.Show(message, caption);
        }
    }
}
