/*
 * Exports a document's current image as a JPEG into the system temp folder and hands that file to
 * a mail sender to share. ShareImage first gets a target path from GetTempAttachmentPath, which
 * returns null for a null document, an unwritable temp folder or an old file that can't be
 * removed. A null path ends the share. SaveImageJpg then exports the image, and only an export
 * without an error message leads to the mail call.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Models.Email;
using Common.Core.Models.Export;
using Common.Infrastructure.Common;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Export.Models;

namespace Common.TabMenu.Models
{
	public class EmailShareModel
	{
		#region private members

		/// <summary>
		/// Taken once from the factory instance at construction and reused for every share.
		/// </summary>
		private readonly IMailSender _mailSender;

		#endregion

		#region public methods

		public EmailShareModel()
		{
			_mailSender = MailSenderFactory.Instance.GetMailSender();
		}

		/// <summary>
		/// Declared async void, so the caller gets control back before the export ends and cannot
		/// see whether it worked.
		/// </summary>
		public async void ShareImage(IImageDocument document)
		{
			string attachmentPath = GetTempAttachmentPath(document);
			if (string.IsNullOrEmpty(attachmentPath))
			{
				return;
			}

			if (await SaveImageJpg(document, attachmentPath))
			{
				_mailSender.ShareFilesEmail(new string[] { attachmentPath });
			}
		}

		#endregion

		#region private methods

		private string GetTempAttachmentPath(IImageDocument document)
		{
			if (document == null)
			{
				return null;
			}

			string tempFilePath = Path.GetTempPath();

			if (!FileSystemHelper.IsDirectoryWritable(tempFilePath, false))
			{
				return null;
			}

			// Keeps the file name without its extension and adds ".jpg", so "photo.png" becomes
			// "photo.jpg" in the temp folder.
			tempFilePath = Path.Combine(tempFilePath, (Path.GetFileNameWithoutExtension(document.ImageStorage.ImageInfo.FileName) ?? document.ImageStorage.ImageInfo.FileName) + ".jpg");

			if (File.Exists(tempFilePath))
			{
				try
				{
					// Clears a read-only flag first, since File.Delete fails on a read-only file.
					File.SetAttributes(tempFilePath, FileAttributes.Normal);
					File.Delete(tempFilePath);
				}
				catch (IOException)
				{
					// The mail client still holds the earlier file, and the share is skipped.
					return null;
				}
			}

			return tempFilePath;
		}

		private async Task<bool> SaveImageJpg(IImageDocument document, string path)
		{
			ImageExporter imageExporter = new ImageExporter();
			// Starts from default settings sized to the image's current size, then sets format and
			// destination.
			ExportParameters parameters = ExportParameters.GetDefaultParameters(document.ImageStorage.ImageInfo.CurrentImageSize);
			parameters.FileFormat = FileFormats.Jpg;
			parameters.ExportFilePath = path;

			await imageExporter.Export(parameters, CancellationToken.None, document);

			// ImageExporter reports a failure through ExportError instead of throwing.
			return string.IsNullOrEmpty(imageExporter.ExportError);
		}

		#endregion
	}
}
