/*
 * Writes JPEG previews of filter results into a "previews" folder under a document path. It keeps
 * an in-memory index that maps a filter id plus a file path to the written file.
 * SetPathToCollection must run first. Until then, add and the lookups return empty or null and
 * delete does nothing. Calling it again starts an empty index but leaves earlier files on disk.
 */
using Common.Core.DataModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace Common.Core.Containers.Models
{
	public class FiltersPreviewCollection
	{
		/// <summary>
		/// The suffix replaces the cache file's extension, so a cache path ending in abc.tmp
		/// becomes previews/abc_tumb.jpeg.
		/// </summary>
		public static string FileExtension = "_tumb.jpeg";
		private string _pathToCollection;
		private const string _previewsDir = "previews";
		private List<CachePreview> _data;

		public void SetPathToCollection(string pathToDocument)
		{
			_data = new List<CachePreview>();
			_pathToCollection = Path.Combine(pathToDocument, _previewsDir);
		}

		public string AddImageExpanded(uint idFilter, string cachePath, string pathToFile, BitmapSource texturePreview)
		{
			const int quality = 80;
			// Empty is also returned for a duplicate filter id plus key path, or a failed write;
			// nothing is indexed in those cases.
			if (_data == null || pathToFile == string.Empty) return string.Empty;

			string file = Path.Combine(_pathToCollection, Path.GetFileNameWithoutExtension(cachePath) + FileExtension);

			var previewObject = _data.FirstOrDefault(x => x.FilterID == idFilter && x.KeyFileName == pathToFile);
			if (previewObject != null)
			{
				return string.Empty;
			}

			if (!WriteJpeg(file, quality, texturePreview))
			{
				return string.Empty;
			}

			_data.Add(new CachePreview()
			{
				FilterID = idFilter,
				CacheFileName = cachePath,
				KeyFileName = pathToFile,
				FilePreviewName = file
			});
			return file;
		}

		public BitmapSource GetImageExpanded(uint idFilter, string pathToFile)
		{
			string fileName = GetFileNameExpanded(idFilter, pathToFile);

			if (!string.IsNullOrEmpty(fileName))
			{
				return LoadJpeg(fileName);
			}

			return null;
		}

		public string GetFileNameExpanded(uint idFilter, string pathToFile)
		{
			if (string.IsNullOrEmpty(pathToFile) || _data == null) return null;

			// A hit on either the cache path or the key path counts, so callers may look up with
			// either one.
			CachePreview obj = _data.FirstOrDefault(x =>
				(x.FilterID == idFilter && x.CacheFileName == pathToFile) ||
				(x.FilterID == idFilter && x.KeyFileName == pathToFile));
			if (obj != null)
			{
				return obj.FilePreviewName;
			}

			return null;
		}

		public void DeleteExpanded(uint idFilter, string pathToFile)
		{
			if (_data == null) return;

			// Matches by cache path only and removes just the index entry; the JPEG file is not
			// touched.
			CachePreview obj = _data.FirstOrDefault(x => x.FilterID == idFilter && x.CacheFileName == pathToFile);
			if (obj != null)
			{
				_data.Remove(obj);
			}
		}

		private BitmapSource LoadJpeg(string fileName)
		{
			try
			{
				var result = new BitmapImage(new Uri(fileName, UriKind.Absolute));
				// A frozen bitmap is read-only and usable from threads other than the one that
				// created it.
				if (result.CanFreeze) result.Freeze();
				return result;
			}
			catch
			{
				return null;
			}
		}

		private bool WriteJpeg(string fileName, int quality, BitmapSource bmp)
		{
			try
			{
				var enc = new JpegBitmapEncoder();
				var frame = BitmapFrame.Create(bmp);
				enc.Frames.Add(frame);
				enc.QualityLevel = quality;

				if (!Directory.Exists(_pathToCollection))
				{
					Directory.CreateDirectory(_pathToCollection);
				}

				using (var file = File.OpenWrite(fileName))
				{
					enc.Save(file);
				}
			}
			catch
			{
				return false;
			}

			return true;
		}
	}
}
