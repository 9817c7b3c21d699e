/*
 * Builds configured WinForms OpenFileDialog instances that require the chosen file to exist and
 * start with no directory or file name. Image filters come from ImageFileTypes when the dialog is
 * created, so the RAW entry reflects the permission at that moment. The other factories take a
 * ready filter or a single extension.
 */
using System.Windows.Forms;
using Common.Infrastructure.Consts;

namespace Common.Infrastructure.Common
{
	public static class OpenFileDialogHelper
	{
		public static OpenFileDialog CreateLoadDialog(string extensionFilter)
		{
			return new OpenFileDialog
				{
					AddExtension = true,
					Filter = extensionFilter,
					InitialDirectory = string.Empty,
					FileName = string.Empty,
					CheckFileExists = true,
					Multiselect = false
				};
		}

		public static OpenFileDialog CreateOpenFileDialog()
		{
			return new OpenFileDialog
				{
					AddExtension = true,
					Filter = ImageFileTypes.GetExtensionFilterForOpenFileDialog(),
					InitialDirectory = string.Empty,
					FileName = string.Empty,
					CheckFileExists = true,
					Multiselect = false
				};
		}

		public static OpenFileDialog CreateLutFileDialog()
		{
			// The filter is fixed: a combined entry for all four LUT extensions, then one entry
			// per extension.
			return new OpenFileDialog
				{
					AddExtension = true,
					Filter = "All |*.cube;*.look;*.3dl;*.csp|cube |*.cube|look|*.look|3dl|*.3dl|csp|*.csp",
					InitialDirectory = string.Empty,
					FileName = string.Empty,
					CheckFileExists = true,
					Multiselect = false
				};
		}

		public static OpenFileDialog CreateGroupPresetOpenFileDialog(string packExtension)
		{
			// Delegates to the single-extension overload, so the filter reads like "ext
			// (*.ext)|*.ext".
			return CreateOpenFileDialog(packExtension);
		}

		public static OpenFileDialog CreateOpenFileDialog(string fileExtension)
		{
			return new OpenFileDialog
				{
					AddExtension = true,
					Filter = ImageFileTypes.GetExtensionFilterForOpenFileDialog(fileExtension),
					InitialDirectory = string.Empty,
					FileName = string.Empty,
					CheckFileExists = true,
					Multiselect = false
				};
		}

		public static OpenFileDialog CreateMultiOpenFileDialog()
		{
			// Uses the same image filter as CreateOpenFileDialog but lets the user pick several
			// files.
			return new OpenFileDialog
				{
					AddExtension = true,
					Filter = ImageFileTypes.GetExtensionFilterForOpenFileDialog(),
					InitialDirectory = string.Empty,
					FileName = string.Empty,
					CheckFileExists = true,
					Multiselect = true
				};
		}

		public static OpenFileDialog CreateMultiOpenFileDialog(string extensionFilter)
		{
			return new OpenFileDialog
				{
					AddExtension = true,
					Filter = extensionFilter,
					InitialDirectory = string.Empty,
					FileName = string.Empty,
					CheckFileExists = true,
					Multiselect = true
				};
		}
	}
}
