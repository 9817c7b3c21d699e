/*
 * Maps image format groups to file extensions and uses them to build file-dialog filter strings,
 * to test whether a path is a supported image, and to collect image files from files or directory
 * trees. GetImageFileTypes decides which groups are active and drops RAW unless the
 * ApplicationHelper permission check allows it; both the dialog filters and the extension set pass
 * through it. AllowedExtensions caches that set, while CheckFileName rebuilds it on every call.
 * The remaining helpers clean file names and pick a save path that does not collide with an
 * existing file.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Common.Infrastructure.Consts;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;

namespace Common.Infrastructure.Common
{
	public static class ImageFileTypes
	{
		private static HashSet<string> _allowedExtensions;
		/// <summary>
		/// Read on every access, so RAW inclusion follows the current permission. It is true when
		/// LoadRAWImages is enabled or the ApplicationHelper mode flag is false.
		/// </summary>
		private static bool _isRawAllowed => ApplicationHelper.Instance.IsEnabled(PermissionEnum.LoadRAWImages) || !ApplicationHelper.Instance.IsLuminar;

		/// <summary>
		/// Built once on first access and then reused, so it keeps whatever RAW choice was in force
		/// at that moment.
		/// </summary>
		public static HashSet<string> AllowedExtensions => _allowedExtensions ?? (_allowedExtensions = GetAllPossibleImagesExtensions());

		public static IEnumerable<string> GetExtensions(ImageFileTypeEnum fileType)
		{
			switch (fileType)
			{
				case ImageFileTypeEnum.BMP:
					return new[] { ".bmp", ".dib" };
				case ImageFileTypeEnum.JPEG:
					return new[] { ".jpg", ".jpeg", ".jpe", ".jif", ".jfif", ".jfi" };
				case ImageFileTypeEnum.JPEG2000:
					return new[] { ".jp2", ".j2k", ".jpf", ".jpx", ".jpm" };
				case ImageFileTypeEnum.PNG:
					return new[] { ".png" };
				case ImageFileTypeEnum.PSD:
					return new[] { ".psd" };
				case ImageFileTypeEnum.TIFF:
					return new[] { ".tiff", ".tif" };
				case ImageFileTypeEnum.RAW:
					return new[]
					{
						".3fr",
						".arw",
						".srf",
						".sr2",
						".crw",
						".cr2",
						".dng",
						".erf",
						".fff",
						".mos",
						".mrw",
						".nef",
						".nrw",
						".orf",
						".pef",
						".ptx",
						".raf",
						".raw",
						".rw2",
						".rwl",
						".srw",
						".exr",
						".dxo",
						".kdc",
						".mef",
						".dcr",
						".iiq"
					};
				// Unknown values yield no extensions rather than throwing.
				default:
					return new string[] { };
			}
		}

		public static string GetExtensionFilterForOpenFileDialog(
			bool isCanOpenDocument = false,
			string documentExtension = null)
		{
			var totalFilter = new StringBuilder();
			var dialogFilter = new StringBuilder();
			var extensionsFilter = new StringBuilder();

			foreach (var imageType in GetImageFileTypes())
			{
				// Aggregate is seeded with the shared extensionsFilter builder, so allExtensions
				// is that same builder. For BMP it holds "*.bmp;*.dib".
				var allExtensions = GetExtensions(imageType)
					.Aggregate(
						extensionsFilter,
						(builder, extension) =>
							builder.Length == 0
								? builder.Append(string.Format("*{0}", extension))
								: builder.Append(";").Append(string.Format("*{0}", extension)));

				if (dialogFilter.Length > 0)
				{
					dialogFilter.Append("|");
				}
				// RAW is labelled without its extension list. Other groups read like "PNG
				// (*.png)|*.png", with the enum name as the label.
				var filterFormat = imageType == ImageFileTypeEnum.RAW 
					? "{0}|{1}" 
					: "{0} ({1})|{1}";
				dialogFilter.Append(string.Format(filterFormat, imageType, allExtensions));

				if (totalFilter.Length > 0)
				{
					totalFilter.Append(';');
				}

				totalFilter.Append(allExtensions);

				// The builder is reused, so it must be cleared here; otherwise each group would
				// carry the patterns of every group before it.
				extensionsFilter.Clear();
			}

			// The document entry is added only when a non-empty extension is given and
			// isCanOpenDocument is true.
			if (!string.IsNullOrEmpty(documentExtension) & isCanOpenDocument)
			{
				extensionsFilter.Append(
					string.Format("*{0}", documentExtension));
				dialogFilter.Append('|');
				dialogFilter.Append(
					string.Format(
						"{0} ({1})|{1}",
						OpenFileDialogConsts.ImageDocumentExtensionText,
						extensionsFilter));
				totalFilter.Append(';');
				totalFilter.Append(extensionsFilter);
				extensionsFilter.Clear();
			}

			// The combined entry goes first. The separator is inserted at index 0 and then the
			// label and pattern are inserted before it, giving "<all label>|*.bmp;*.dib;...|BMP
			// (...)|...".
			if (dialogFilter.Length > 0)
			{
				dialogFilter.Insert(0, '|');
				dialogFilter.Insert(0, ($"{OpenFileDialogConsts.AllSupportExtensionsText}|{totalFilter}"));
			}

			return dialogFilter.ToString();
		}

		private static IEnumerable<ImageFileTypeEnum> GetImageFileTypes()
		{
			return Enum.GetValues(typeof(ImageFileTypeEnum))
				.Cast<ImageFileTypeEnum>()
				.Where(img => _isRawAllowed || img != ImageFileTypeEnum.RAW);
		}

		public static string GetExtensionFilterForOpenFileDialog(string fileExtension)
		{
			string extensionsFilter = string.Format("*{0}", fileExtension);
			return string.Format("{0} ({1})|{1}", fileExtension.Trim('.'), extensionsFilter);
		}

		public static string GetExtensionFilterForSaveDocumentDialog(string documentExtension)
		{
			string extensionFilter = string.Format("*{0}", documentExtension);
			return string.Format(
				"{0} ({1})|{1}",
				OpenFileDialogConsts.ImageDocumentExtensionText,
				extensionFilter);
		}

		public static IEnumerable<string> GetCorrectImagePathes(IEnumerable<string> pathes)
		{
			var result = new List<string>();
			if (pathes == null)
			{
				return result;
			}

			foreach (string path in pathes)
			{
				result.AddRange(GetCorrectImagePathes(path));
			}

			return result;
		}

		/// <summary>
		/// A file path yields itself if it is a supported image. A directory is walked depth-first
		/// with an explicit stack, collecting every supported file in it and its subdirectories.
		/// Anything else, including null, yields an empty list.
		/// </summary>
		public static IEnumerable<string> GetCorrectImagePathes(string path)
		{
			var result = new List<string>();
			if (CheckFileName(path))
			{
				result.Add(path);
			}
			else
			{
				if (!Directory.Exists(path))
				{
					return result;
				}

				var directories = new Stack<string>();
				directories.Push(path);
				while (directories.Count > 0)
				{
					var currentDirectory = directories.Pop();
					string[] subDirs;
					try
					{
						subDirs = Directory.GetDirectories(currentDirectory);
					}
					catch (UnauthorizedAccessException)
					{
						// Directories that are inaccessible or that disappear during the walk are
						// skipped instead of aborting the whole scan.
						continue;
					}
					catch (DirectoryNotFoundException)
					{
						continue;
					}

					string[] files = null;
					try
					{
						files = Directory.GetFiles(currentDirectory);
					}
					catch (UnauthorizedAccessException)
					{
						// Skipping here also drops this directory's subdirectories, because they
						// are pushed only after the file listing succeeds.
						continue;
					}
					catch (DirectoryNotFoundException)
					{
						continue;
					}

					result.AddRange(files.Where(CheckFileName));
					foreach (string str in subDirs)
					{
						directories.Push(str);
					}
				}
			}

			return result;
		}

		public static bool CheckFileName(string fileName)
		{
			// Requires an existing file whose lowercased extension is in the current set, so
			// "A.JPG" matches ".jpg". Directories fail File.Exists and are rejected.
			return !string.IsNullOrEmpty(fileName)
				&& File.Exists(fileName)
				&& GetAllPossibleImagesExtensions().Contains(Path.GetExtension(fileName).ToLower());
		}

		public static bool IsRawExtension(string extension)
		{
			// Accepts the extension with or without a dot and in any case, so "NEF" becomes
			// ".nef". It checks the full RAW list whatever the permission.
			var ext = "." + extension.ToLower().Trim('.');
			return GetExtensions(ImageFileTypeEnum.RAW).Contains(ext);
		}

		public static IEnumerable<string> GetStartupCorrectImagesPathes(List<string> startupArguments)
		{
			// The first entry is skipped, so with fewer than two entries there is nothing to scan.
			if (startupArguments.Count < 2)
			{
				return new List<string>();
			}
			return GetCorrectImagePathes(startupArguments.GetRange(1, startupArguments.Count - 1));
		}

		public static string RemoveInvalidFilePathCharacters(string filename, string replaceChar = "_")
		{
			string badChars = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
			// Each invalid file-name or path character becomes replaceChar, so on Windows
			// "a:b?.jpg" becomes "a_b_.jpg".
			var regex = new Regex(string.Format("[{0}]", Regex.Escape(badChars)));
			return regex.Replace(filename, replaceChar);
		}

		public static string GetNoOverwriteFileName(string filePath)
		{
			string extension = Path.GetExtension(filePath) ?? string.Empty;
			if (!File.Exists(filePath))
			{
				return filePath;
			}
			// For an existing "photo.jpg", strips the extension and asks for a free "photo_N.jpg".
			return GetNewFilePath(filePath.Substring(0, filePath.Length - extension.Length), extension);
		}

		private static string GetNewFilePath(string path, string extension)
		{
			// Returns the first "path_N + extension" that does not exist, with N starting at 1.
			// The loop ends only when a free name is found.
			int count = 1;
			string result = string.Format("{0}_{1}{2}", path, count, extension);
			while (File.Exists(result))
			{
				result = string.Format("{0}_{1}{2}", path, count, extension);
				count++;
			}

			return result;
		}

		public static HashSet<string> GetAllPossibleImagesExtensions()
		{
			var result = new HashSet<string>();
			// Extensions are stored lowercased, so lookups must lowercase too.
			foreach (var e in GetImageFileTypes().SelectMany(type =>
				GetExtensions(type).Where(extension => !result.Contains(extension.ToLower()))))
			{
				result.Add(e.ToLower());
			}
			return result;
		}
	}
}
