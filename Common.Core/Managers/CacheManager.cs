/*
 * Keeps a per-instance working folder under the user's application data, named with a fresh GUID,
 * where an open document's Info.plist, history states and resource files live while it is edited.
 * Construction first tries to delete every document folder already in the cache root, then builds
 * the new folder tree and holds an exclusive lock file inside it. Copied images, brackets,
 * compressed image data and masks are written into the resources folder and registered in a
 * CachedResourcesCollection. Saving zips Info.plist, the history folder and the files gathered in
 * the temporary collection, and loading unzips an archive over the folder. Dispose releases the
 * lock and sweeps the cache root again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Media.Imaging;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.Storages;
using Common.Infrastructure.Common.Document;
using CyraTo;

namespace Common.Core.Managers
{
    public class CacheManager : IDisposable
    {
        /// <summary>
        /// These names are used both for the folders on disk (Contents\History\resources) and for
        /// the entry paths inside the saved archive, so the two layouts match.
        /// </summary>
        private const string _contentDirectory = "Contents";
        private const string _historyDirectory = "History";
        private const string _resourcesDirectory = "resources";
        private const string _mainFileDocumentName = "Info.plist";
        private const string _historyStepExt = ".state";
        /// <summary>
        /// The lock file is named "&lt;folder name&gt;.data" and sits inside its document folder;
        /// TryRemoveDocumentDirectory rebuilds that name from the folder name.
        /// </summary>
        private const string _lockExt = ".data";
        private const string _maskdataExt = ".miplcompressedmaskdata";
        private const string _imagedataExt = ".miplcompressedimagedata";

        #region - Cache collections -

        /// <summary>
        /// Created in InitCacheDocumentDirectories, so it is null until construction finishes.
        /// </summary>
        private CachedResourcesCollection _cachedResourcesCollection;
        /// <summary>
        /// Full paths of mask files written by AddMaskToResources; RemoveWasteCachedMaskFile spares
        /// these, and AddMaskFilesToTemporaryCollection copies them into the packing list.
        /// </summary>
        private List<string> _cachedMaskCollection;

        /// <summary>
        /// Full paths of the files that PackingDocument writes into the archive's resources folder;
        /// cleared by CleanCacheBeforeSave.
        /// </summary>
        private List<string> _temporaryCollection;
        #endregion

        #region Path for document

        private string _documentName;

        private string _lockFilePath;

        /// <summary>
        /// Open while this instance holds its document folder, and null after DeleteUnLockFile.
        /// </summary>
        private FileStream _lockFileStream;

        private string _historyPath;
        private string _contentPath;
        private string _resourcesPath;
        private string _mainFileDocumentPath;

        /// <summary>
        /// _cacheDirectory is computed from this value once, when the type initializes, so
        /// assigning it later does not move the cache root.
        /// </summary>
        public static string MainCacheDirectory = "CacheDocuments";

        private static string _appdataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            System.Windows.Application.ResourceAssembly.GetName().Name);

        private static string _cacheDirectory = Path.Combine(_appdataDirectory, MainCacheDirectory);

        public string DocumentPath { get; private set; }

        #endregion

        public IReadOnlyCollection<CacheInfo> CachedCollectionList
        {
            get { return _cachedResourcesCollection.GetList(); }
        }

        public string MainFileDocumentPath
        {
            get { return _mainFileDocumentPath; }
        }

        /// <summary>
        /// Sweeping before creating the new folder keeps the sweep from touching this instance's
        /// folder, and the lock is taken last inside InitCacheDocumentDirectories.
        /// </summary>
        public CacheManager()
        {
            Init();

            CheckApplicationCache();

            InitCacheDocumentDirectories();
        }

        /// <summary>
        /// Only builds the path, e.g. "step1" gives &lt;history folder&gt;\step1.state; the file's
        /// existence is not checked.
        /// </summary>
        public string GetNameHistoryStepFile(string nameHistoryStep)
        {
            return Path.Combine(_historyPath, nameHistoryStep + _historyStepExt);
        }

        public List<byte> GetCompressData(string pathToFile)
        {
            // This is a substring test, not an extension test, so any path containing
            // ".miplcompressedimagedata" anywhere passes and all others give null.
            if (!pathToFile.Contains(_imagedataExt)) { return null; }

            return LoadDocumentHelper.ReadFile(pathToFile);
        }

        /// <summary>
        /// Only registers the pair with an empty original file name; no file is written.
        /// </summary>
        public void AddLoadingCacheName(string sKey, string sValue)
        {
            AddCacheToResourcesCollection(sKey, sValue, string.Empty);
        }

        public string AddPreviewToFiltersPreviewCollection(uint idFilter, string cachePath, string pathToFile, BitmapSource texturePreview)
        {
            return AppStorages.FiltersPreviewCollection.AddImageExpanded(idFilter, cachePath, pathToFile, texturePreview);
        }

        /// <summary>
        /// The file is named "&lt;guid&gt;.miplcompressedmaskdata" and is written only if it is not
        /// already on disk, so a second call with the same GUID keeps the first bytes. The name is
        /// returned, not the full path.
        /// </summary>
        public string AddMaskToResources(Guid maskState, List<byte> data)
        {
            var maskName = maskState + _maskdataExt;

            var maskPath = _cachedResourcesCollection.GetFullPathToResource(maskName);
            if (!_cachedMaskCollection.Contains(maskPath))
            {
                _cachedMaskCollection.Add(maskPath);
            }

            if (!File.Exists(maskPath))
            {
                SaveDocumentHelper.WriteFile(maskPath, data);
            }

            return maskName;
        }

        public string SerializeCacheName(string cacheFileName)
        {
            return _cachedResourcesCollection.GetResourceByCachedFileName(cacheFileName);
        }

        public string GetCachedPathByFileName(string pathToFile)
        {
            return _cachedResourcesCollection.GetResourceByFileName(pathToFile);
        }

        /// <summary>
        /// A source already registered returns its existing cached path with no copy. Otherwise the
        /// file is copied under a new cache name, registered with the full cached path as key, and
        /// its attributes are reset so a read-only source does not leave a read-only cache file
        /// that later deletes would fail on.
        /// </summary>
        public string AddImageFileToCache(string pathToFile)
        {
            if (!File.Exists(pathToFile)) { return string.Empty; }

            var cachedFileName = _cachedResourcesCollection.GetResourceByFileName(pathToFile);
            if (!string.IsNullOrEmpty(cachedFileName))
            {
                return cachedFileName;
            }

            cachedFileName = _cachedResourcesCollection.CreateNewCachePath(Path.GetExtension(pathToFile));
            AddCacheToResourcesCollection(cachedFileName, Path.GetFileName(cachedFileName), pathToFile);
            File.Copy(pathToFile, cachedFileName);
            File.SetAttributes(cachedFileName, FileAttributes.Normal);

            return cachedFileName;
        }

        /// <summary>
        /// Same steps as AddImageFileToCache, except that the key is the source path and only the
        /// cached file name is returned.
        /// </summary>
        public string AddBrachetToCache(string pathToFile)
        {
            if (!File.Exists(pathToFile)) { return string.Empty; }

            var cachedFileName = _cachedResourcesCollection.GetResourceByFileName(pathToFile);
            if (!string.IsNullOrEmpty(cachedFileName))
            {
                return cachedFileName;
            }

            cachedFileName = _cachedResourcesCollection.CreateNewCachePath(Path.GetExtension(pathToFile));
            AddCacheToResourcesCollection(pathToFile, Path.GetFileName(cachedFileName), pathToFile);
            File.Copy(pathToFile, cachedFileName);
            File.SetAttributes(cachedFileName, FileAttributes.Normal);

            return Path.GetFileName(cachedFileName);
        }

        /// <summary>
        /// Gives an empty string when the image has no compressed data; otherwise the bytes go to a
        /// new cache file, registered with no original path, and its full path is returned.
        /// </summary>
        public string AddMiplImageToCache(MiplImage image)
        {
            var data = image.GetCompressedData();
            if (data == null)
            {
                return string.Empty;
            }

            var cachedFileName = _cachedResourcesCollection.CreateNewCachePath(_imagedataExt);
            AddCacheToResourcesCollection(cachedFileName, Path.GetFileName(cachedFileName), string.Empty);
            SaveDocumentHelper.WriteFile(cachedFileName, data);

            return cachedFileName;
        }

        public void Dispose()
        {
            // The sweep removes this instance's own folder, now unlocked, along with any other
            // folders that can be removed.
            CleanCacheDirectory();
        }

        public void AddFileToTemporaryCollection(string cachedPath)
        {
            if (!_temporaryCollection.Contains(cachedPath))
            {
                _temporaryCollection.Add(cachedPath);
            }
        }

        public void AddMaskFilesToTemporaryCollection()
        {
            // Unlike AddFileToTemporaryCollection, entries are appended without a duplicate check.
            _temporaryCollection.AddRange(_cachedMaskCollection);
        }

        public void UpdateCacheAfterLoad()
        {
            _cachedResourcesCollection.UpdateCacheAfterLoad();
        }

        public void UpdateCacheAfterLoad(List<KeyValuePair<string, string>> brackets)
        {
            _cachedResourcesCollection.UpdateCacheAfterLoad(brackets);
        }

        public string GetFileFromCache(string cachedPath)
        {
            return _cachedResourcesCollection.GetFullPathFromCache(cachedPath);
        }

        public string GetFullPathToResource(string resourceName)
        {
            return _cachedResourcesCollection.GetFullPathToResource(resourceName);
        }

        public List<byte> GetMaskFromResources(string fileName)
        {
            return LoadDocumentHelper.ReadFile(_cachedResourcesCollection.GetFullPathToResource(fileName));
        }

        /// <summary>
        /// The lock must be closed first because the whole document folder, lock file included, is
        /// deleted and replaced by the archive contents; the lock is then recreated. Any exception
        /// gives false.
        /// </summary>
        public bool LoadDocumentFile(string fileName)
        {
            DeleteUnLockFile();

            try
            {
                if (Directory.Exists(DocumentPath))
                {
                    Directory.Delete(DocumentPath, true);
                }

                ZipFile.ExtractToDirectory(fileName, DocumentPath);

                CreateLockFile();
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Masks are added to the temporary collection before pruning so RemoveWasteCachedMaskFile
        /// keeps them, and an existing target file is deleted before packing. Any exception gives
        /// false.
        /// </summary>
        public bool SaveDocumentFile(string fileName)
        {
            try
            {
                AddMaskFilesToTemporaryCollection();

                RemoveWasteCachedMaskFile();

                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                PackingDocument(fileName);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Entries use backslash separators: "Contents\", Contents\Info.plist, "Contents\History\"
        /// with the history folder's top-level files, then "Contents\History\resources\" with each
        /// path in the temporary collection. GetFiles does not recurse, so the resources subfolder
        /// is not walked and its files enter only through the temporary collection.
        /// </summary>
        public void PackingDocument(string archiveName)
        {
            using (var zipToOpen = new FileStream(archiveName, FileMode.Create))
            {
                using (var archive = new ZipArchive(zipToOpen, ZipArchiveMode.Create))
                {
                    var nameArchiveContentDir = _contentDirectory + "\\";
                    archive.CreateEntry(nameArchiveContentDir);
                    archive.CreateEntryFromFile(_mainFileDocumentPath, nameArchiveContentDir + _mainFileDocumentName);

                    nameArchiveContentDir += _historyDirectory + "\\";
                    archive.CreateEntry(nameArchiveContentDir);
                    foreach (var file in Directory.GetFiles(_historyPath))
                    {
                        archive.CreateEntryFromFile(file, nameArchiveContentDir + Path.GetFileName(file));
                    }

                    nameArchiveContentDir += _resourcesDirectory + "\\";
                    archive.CreateEntry(nameArchiveContentDir);
                    foreach (var element in _temporaryCollection)
                    {
                        archive.CreateEntryFromFile(element, nameArchiveContentDir + Path.GetFileName(element));
                    }
                }
            }
        }

        /// <summary>
        /// Deletes only top-level files, Info.plist and the .state files, so the resources
        /// subfolder survives; the mask and temporary lists are emptied.
        /// </summary>
        public void CleanCacheBeforeSave()
        {
            RemoveAllFilesFromDirectory(_contentPath);
            RemoveAllFilesFromDirectory(_historyPath);

            _cachedMaskCollection.Clear();
            _temporaryCollection.Clear();
        }

        private void Init()
        {
            _cachedMaskCollection = new List<string>();
            _temporaryCollection = new List<string>();
        }

        /// <summary>
        /// A new GUID per instance gives concurrent instances separate folders, and creating the
        /// deepest folder, resources, creates the whole chain.
        /// </summary>
        private void InitCacheDocumentDirectories()
        {
            _documentName = Guid.NewGuid().ToString();
            DocumentPath = Path.Combine(_cacheDirectory, _documentName);
            _lockFilePath = Path.Combine(DocumentPath, _documentName + _lockExt);
            _contentPath = Path.Combine(DocumentPath, _contentDirectory);
            _mainFileDocumentPath = Path.Combine(_contentPath, _mainFileDocumentName);
            _historyPath = Path.Combine(_contentPath, _historyDirectory);
            _resourcesPath = Path.Combine(_historyPath, _resourcesDirectory);
            Directory.CreateDirectory(_resourcesPath);

            _cachedResourcesCollection = new CachedResourcesCollection(_resourcesPath);

            AppStorages.FiltersPreviewCollection.SetPathToCollection(DocumentPath);

            CreateLockFile();
        }

        private void AddCacheToResourcesCollection(string sKey, string sValue, string fileName)
        {
            _cachedResourcesCollection.AddResource(sKey, sValue, fileName);
        }

        /// <summary>
        /// CreateNew throws if the file already exists, and FileShare.None blocks other handles, so
        /// another instance's File.Delete on this lock fails while it is open.
        /// </summary>
        private void CreateLockFile()
        {
            _lockFileStream = new FileStream(_lockFilePath, FileMode.CreateNew, FileAccess.Write, FileShare.None);
        }

        /// <summary>
        /// Does nothing when no lock is held.
        /// </summary>
        private void DeleteUnLockFile()
        {
            if (_lockFileStream == null)
            {
                return;
            }
            _lockFileStream.Close();
            _lockFileStream = null;
        }

        /// <summary>
        /// Folders whose lock is held by a running instance fail in TryRemoveDocumentDirectory and
        /// are left in place.
        /// </summary>
        private void CheckApplicationCache()
        {
            if (!Directory.Exists(_cacheDirectory))
            {
                return;
            }

            Directory.GetDirectories(_cacheDirectory).ToList()
                .ForEach(dir =>
                    {
                        TryRemoveDocumentDirectory(dir);
                    });
        }

        private void TryRemoveDocumentDirectory(string documentDirectory)
        {
            // Deleting the lock file first makes a locked folder fail before any of its other
            // files are removed. Attributes are cleared so read-only files can be deleted. Any
            // exception skips the folder silently, possibly leaving it partly emptied.
            var pathLock = Path.Combine(documentDirectory, Path.GetFileName(documentDirectory) + _lockExt);
            try
            {
                if (File.Exists(pathLock))
                {
                    File.Delete(pathLock);
                }

                foreach (var file in Directory.GetFiles(documentDirectory, "*", SearchOption.AllDirectories))
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                }

                Directory.Delete(documentDirectory, true);
            }
            catch
            {
                // Ignore
            }
        }

        private void RemoveWasteCachedMaskFile()
        {
            // A file is deleted only if it is not a tracked mask, not in the temporary collection,
            // has no entry through GetFullPathFromCache (null or empty), and is not compressed
            // image data.
            foreach (var file in Directory.GetFiles(_resourcesPath))
            {
                if (!_cachedMaskCollection.Contains(file) &&
                    !_temporaryCollection.Contains(file) &&
                    string.IsNullOrEmpty(_cachedResourcesCollection.GetFullPathFromCache(file)) &&
                    Path.GetExtension(file) != _imagedataExt)
                {
                    File.Delete(file);
                }
            }
        }

        private void RemoveAllFilesFromDirectory(string dir)
        {
            // A missing folder is a no-op, and only top-level files are removed.
            if (!Directory.Exists(dir)) { return; }

            Directory.GetFiles(dir).ToList().ForEach(x => File.Delete(x));
        }

        private void CleanCacheDirectory()
        {
            // The lock is released first so the sweep can remove this instance's own folder.
            DeleteUnLockFile();

            CheckApplicationCache();
        }
    }
}
