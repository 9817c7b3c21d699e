/*
 * Keeps an in-memory catalogue of filter presets that are stored as plist files, and moves presets
 * between that catalogue and disk. Loading walks three sources: the application's bundled group
 * folders, the per-user folder under ApplicationData when permission allows, and each unpacked
 * pack under the Extra folder. Each preset file is parsed through PList and DeserializePreset,
 * then registered in StoragePresets under a numeric id. New presets are written as XML plists into
 * the user folder and re-read from disk before being added, while group packs arrive as zip files
 * that are unpacked into Extra. After a full load and after each added preset, the presets of
 * group 1 are serialized again for the plugin.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Presets;
using Common.Core.Storages;
using Common.Core.DTO;
using Common.Localizer.Helpers;
using CyraTo.Entities.Presets;
using PListNet;
using PListNet.Nodes;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using Common.Infrastructure.Common;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Enums;
using System.Runtime.CompilerServices;

namespace Common.Core.Services
{
    public class PresetsStorage
    {
        /// <summary>
        /// Group registry supplied by the caller; it registers groups, maps bundled folder names to
        /// group ids, and removes groups.
        /// </summary>
        IGroupPresetNamesCollection _storageGroupPreset;
        StoragePresets _storage;
        /// <summary>
        /// Injected generator that supplies preset ids during loading and fresh GUIDs for new and
        /// exported presets.
        /// </summary>
        INumberGeneratorService _numGenerator;
        /// <summary>
        /// Own counter that supplies ids only for presets added through AddNewPreset, separate from
        /// the ids that _numGenerator hands out while loading.
        /// </summary>
        INumberGeneratorService _numPresetGenerator;
        /// <summary>
        /// User presets folder, ApplicationData\&lt;resource assembly name&gt;\Data\Presets\Users,
        /// where new presets are saved and from which they are reloaded.
        /// </summary>
        string _userPresetsPath;
        ///<summary>Externals contents template are stored in directory name Contents.</summary>
        const string _contentPresetDirectory = @"Contents\";
        /// <summary>Name of the preset information file.</summary>
        const string _filePresetInfo = "preset.lmp";
        /// <summary>
        /// Extra folder; each group pack is unpacked into its own subfolder here and loaded as one
        /// group.
        /// </summary>
        string _externalPresetsPath;
        string _presetFileExtension;
        /// <summary>
        /// AddNewGroup compares this value with Path.GetExtension, which includes the leading dot,
        /// so the setting needs the dot to match.
        /// </summary>
        string _presetGroupFileExtension;

        public PresetsStorage(INumberGeneratorService numGen, IGroupPresetNamesCollection storageGroupPreset, ProcessingSettings processingSettings)
        {
            _numGenerator = numGen;
            _presetFileExtension = processingSettings.PresetFileExtension;
            _presetGroupFileExtension = processingSettings.PresetGroupFileExtension;
            _numPresetGenerator = new NumberGeneratorService();
            _storage = new StoragePresets();
            _storageGroupPreset = storageGroupPreset;
            _userPresetsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), System.Windows.Application.ResourceAssembly.GetName().Name, @"Data\Presets\Users");
            _externalPresetsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), System.Windows.Application.ResourceAssembly.GetName().Name, @"Data\Presets\Extra");

            // Both folders are created up front so that later enumeration, saving and unpacking
            // find them in place.
            if (!Directory.Exists(_userPresetsPath))
            {
                Directory.CreateDirectory(_userPresetsPath);
            }

            if (!Directory.Exists(_externalPresetsPath))
            {
                Directory.CreateDirectory(_externalPresetsPath);
            }
        }

        /// <summary>
        /// Load all presets from storage.
        /// </summary>
        public void LoadPresetsFromStorage()
        {
            // Favourites are read only after every source has added its presets, and the plugin
            // file is written last. Any exception stops the remaining steps without a message, and
            // presets added before it stay in storage.
            try
            {
                LoadMainPreset();
                if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.UseUserLocalFolderPreset))
                {
                    LoadUserPresetsFromFolder();
                }
                LoadExternalPreset();
                _storage.LoadFavoriteFromSettings();
                SerializePresetForPlugin();
            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// The passed preset is changed in place and must be a FiltersGroupDTO, or the cast throws.
        /// It goes into group 2, the same group the user folder loads into. It gets a new GUID and
        /// is not a favourite. The method returns the copy re-read from disk, or null when saving
        /// failed.
        /// </summary>
        internal IFiltersGroupDTO AddNewPreset(string newPresetName, IFiltersGroupDTO preset, double amount)
        {
            var cleanPresetName = ReplaceIllegalChartersInPresetName(newPresetName);
            var dto = (FiltersGroupDTO)preset;
            dto.Name = cleanPresetName;
            dto.IdGroup = 2;
            dto.Amount = amount;
            dto.IsFavorite = false;
            dto.Uuid = _numGenerator.GetNextGUID();

            // SaveToFile may rename the preset to avoid a clash, so the name stored in the
            // catalogue can differ from cleanPresetName.
            FiltersGroupDTO result = (FiltersGroupDTO)SaveToFile(dto);
            if (result is null)
            {
                return null;
            }
            AddPreset((int)_numPresetGenerator.GetNextID(), result);
            SerializePresetForPlugin();

            return result;
        }
              

        internal IFiltersGroupDTO GetPresetFromFile(string pathToFile, string presetName, int idGroup)
        {
            return LoadPreset(pathToFile, presetName, idGroup);
        }

        internal IFiltersGroupDTO UpdatePresetByUuid(IFiltersGroupDTO preset, int idGroup)
        {
            return _storage.UpdatePresetByUuid(preset, idGroup);
        }


        // Загрузка дополнительных пресетов из папки с данными приложения.
        private void LoadExternalPreset()
        {
            // Each direct subfolder of Extra counts as one group. The group is registered first so
            // that its id can be passed on to its presets. Files lying directly in Extra are
            // ignored.
            string pathToExternalPresets = _externalPresetsPath;
            if (!System.IO.Directory.Exists(pathToExternalPresets))
            {
                Directory.CreateDirectory(pathToExternalPresets);
            }

            var directories = Directory.GetDirectories(pathToExternalPresets);
            foreach (var presetDirectory in directories)
            {
                var idPresetGroup = AddGroupPreset(presetDirectory);
                LoadPresetsFromFolder(presetDirectory, idPresetGroup);
            }
        }

        // Загрузка стандартных пресетов из папки приложения.
        private void LoadMainPreset()
        {
            // Bundled presets sit under the application's base directory. When that folder is
            // missing, no bundled presets load and no error is raised.
            string pathToMainPresets = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Data\Presets\");
            if (!Directory.Exists(pathToMainPresets))
            {
                return;
            }

            // Key is the group id and Value is the subfolder name. Group folders that are missing
            // on disk are skipped.
            foreach (var groupDirectory in _storageGroupPreset.GetMainDirectoryNames())
            {
                string pathToGroup = Path.Combine(pathToMainPresets, groupDirectory.Value);
                if (Directory.Exists(pathToGroup))
                {
                    LoadPresetsFromFolder(pathToGroup, groupDirectory.Key);
                }
            }
        }

        private void LoadUserPresetsFromFolder()
        {
            // User-folder presets always load into group 2.
            LoadPresetsFromFolder(_userPresetsPath, 2);
        }

        /// <summary>
        /// Scans two levels. A preset file directly in path is named after its own file name.
        /// Inside each subfolder, every preset file at any depth takes the subfolder's name
        /// instead.
        /// </summary>
        private void LoadPresetsFromFolder(string path, int idGroup)
        {
            // Выбираем файлы с расширением _presetFileExtension.
            foreach (var file in Directory.GetFiles(path, "*" + _presetFileExtension))
            {
                LoadPresetFromFile(file, Path.GetFileNameWithoutExtension(file), idGroup);
            }
            // Выбираем вложенные папки.
            foreach (var directory in Directory.GetDirectories(path))
            {
                // Выбираем файлы пресетов в папке.
                var files = Directory.GetFiles(directory, "*" + _presetFileExtension, SearchOption.AllDirectories);
                string folderName = Path.GetFileName(directory);
                // The extension is stripped as well, so a folder "Warm" followed by the preset
                // extension, as SaveToFile creates for presets with resources, yields the name
                // "Warm".
                folderName = Path.GetFileNameWithoutExtension(folderName);
                foreach (var preset in files)
                {
                    LoadPresetFromFile(preset, folderName, idGroup);
                }
            }
        }

        int AddGroupPreset(string path, bool isStandartPreset = false)
        {
            string groupFilePath = GetGroupName(path);
            return _storageGroupPreset.Add(groupFilePath, isStandartPreset, false, false, Path.Combine(path, "icon@2x.png"), path);
        }

        /// <summary>
        /// Получить наименование группы из файла.
        /// </summary>
        /// <param name="pathToGroupPreset">Путь с файлом содержащим наименование группы.</param>
        string GetGroupName(string pathToGroupPreset)
        {
            // Falls back to the folder's last segment, so ...\Extra\Vintage without a
            // PresetsInfo.plist gives "Vintage". An empty GroupName value, or any failure while
            // reading or parsing, also keeps that fallback.
            FileStream file = null;
            string result = Path.GetFileName(pathToGroupPreset);
            try
            {
                string pathToGroupInfoFile = Path.Combine(pathToGroupPreset, "PresetsInfo.plist");
                if (!File.Exists(pathToGroupInfoFile))
                {
                    return result;
                }
                file = File.Open(pathToGroupInfoFile, FileMode.Open, FileAccess.Read);
                var resultValue = PListParseHelper.GetValueStringNode(PList.Load(file) as DictionaryNode, "GroupName");
                if (resultValue != string.Empty)
                {
                    result = resultValue;
                }
                return result;
            }
            catch
            {
                return result;
            }
            finally
            {
                // The finally block closes the stream on every path, including the returns inside
                // try.
                if (file != null)
                {
                    file.Close();
                }
            }
        }
        internal string GetGroupDisplayName(string name)
        {
            // получение имени группы для показа пользователю
            return _storageGroupPreset.GetGroupDsplayName(name);
        }

        void LoadPresetFromFile(string pathToFile, string presetName, int idGroup)
        {

            // Presets that fail to load are skipped without a message. The others get their id
            // from the injected generator.
            IFiltersGroupDTO preset = LoadPreset(pathToFile, presetName, idGroup);
            if (preset is null) return;
            AddPreset((int)_numGenerator.GetNextID(), (FiltersGroupDTO)preset);
        }

        void AddPreset(int idPreset, FiltersGroupDTO dataPreset)
        {
            _storage.Add(idPreset, dataPreset);
        }

        public IFiltersGroupDTO GetPreset(int idPreset)
        {
            return _storage.GetValue(idPreset);
        }

        public IFiltersGroupDTO GetPresetByUuid(string uuid)
        {
            return _storage.GetPreset(uuid);
        }

        public IEnumerable<GroupPreset> GetGroups()
        {
            return _storageGroupPreset.GetAllGroupPresets();
        }

        /// <summary>
        /// Обновление свойства избранного пресета.
        /// </summary>
        /// <param name="uuid">Идентификатор пресета.</param>
        /// <param name="isFavorite">Значение свойства избранного пресета.</param>
        public void UpdatePresetFavorite(string uuid, bool isFavorite)
        {
            _storage.UpdatePresetFavorite(uuid, isFavorite);
        }

        private IFiltersGroupDTO LoadPreset(string path, string presetName, int idGroup)
        {
            // A path whose name is empty without its extension, such as a file named only ".ext",
            // is rejected before any file is opened.
            if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(path))) { return null; };
            IFiltersGroupDTO preset = null;
            FileStream file = null;
            try
            {
                file = System.IO.File.Open(path, FileMode.Open, FileAccess.Read);
                // The file's directory is passed along as the path argument of the stream
                // overload.
                preset = LoadPreset(file, Path.GetDirectoryName(path), presetName, idGroup);
                // If deserialization yields null, this assignment throws, and the catch then
                // returns null. Any parse or open error likewise returns null.
                preset.PresetFilePath = path;
                return preset;
            }
            catch
            {
                return preset;
            }
            finally
            {
                if (file != null)
                {
                    file.Close();
                }
                
            }
        }
        public int GetPresetPositionInGroup(string uuid, int idGroup)
        {
            return _storage.GetPresetPositionInGroup(uuid, idGroup);
        }

        /// <summary>
        /// Добавление новой группы.
        /// </summary>
        /// <param name="fileName">Имя файла.</param>
        public int AddNewGroup(string fileName)
        {
            // Returns -1 when the file is missing, when its extension differs from the group
            // extension, or when unpacking fails.
            var result = -1;
            if (!File.Exists(fileName))
            {
                return result;
            }

            if (Path.GetExtension(fileName) != _presetGroupFileExtension)
            {
                return result;
            }
            // The pack is unpacked into Extra under the archive's name without its extension.
            // Re-adding the same archive overwrites the files already there.
            var presetPackePath = Path.Combine(_externalPresetsPath, Path.GetFileNameWithoutExtension(fileName));
            if (!UnZipGroupFile(fileName, presetPackePath))
            {
                return result;
            }
            result = AddGroupPreset(presetPackePath);
            // A result of -1 from the registry is treated as an already registered group. Its
            // existing id is looked up by the name read from the unpacked folder, and its presets
            // are not loaded a second time. If no group is found, -1 is returned.
            if (result == -1)
            {
                var group = _storageGroupPreset.GetGroup(GetGroupName(presetPackePath));
                if (group is null)
                {
                    return result;
                }
                return group.Id;
            }
            LoadPresetsFromFolder(presetPackePath, result);
            return result;
        }

        public void CopyPreset(IFiltersGroupDTO preset, string newPlacePath)
        {
            string presetDirectory = Path.GetDirectoryName(preset.PresetFilePath);
            if (IsCompositePreset(preset, presetDirectory))
            {
                string newPresetPath = Path.Combine(newPlacePath, _contentPresetDirectory, Path.GetFileName(preset.PresetFilePath));
                FileSystemHelper.DirectoryCopy(Path.GetFullPath(Path.Combine(presetDirectory, "..")), newPlacePath, new string[] { newPresetPath }, true);
                newPlacePath = newPresetPath;
            }
            // The copy gets a fresh uuid from TryExportPreset.
            TryExportPreset(preset as FiltersGroupDTO, newPlacePath);
        }

        public void DeletePreset(IFiltersGroupDTO preset)
        {
            string presetDirectory = Path.GetDirectoryName(preset.PresetFilePath);
            // A composite preset removes its whole root folder recursively; otherwise only its
            // file is removed. A delete error is thrown before the catalogue is touched, so the
            // preset stays listed.
            if (IsCompositePreset(preset, presetDirectory))
            {
                Directory.Delete(Path.GetFullPath(Path.Combine(presetDirectory, "..")), true);
            }
            else
            {
                File.Delete(preset.PresetFilePath);
            }
            _storage.RemovePreset(preset);
        }

        public void DeleteGroup(GroupPreset group)
        {
            // The registry and the catalogue are cleared before the folder is deleted, so the
            // group disappears from the app even when its folder stays on disk.
            _storageGroupPreset.Remove(group);
            _storage.RemovePresetsByGroup(group.Id);
            string pathToPresetGroup = Path.Combine(_externalPresetsPath, group.PathToPresetsGroup);
            DeletePresetPackFolder(pathToPresetGroup);
        }

        private void DeletePresetPackFolder(string path)
        {
            try
            {
                // If any file is locked, nothing is deleted. DirectoryNotFoundException derives
                // from IOException, so a missing folder also ends quietly in the catch, while
                // other exception types propagate.
                if (!IsFilesInFolderLocked(path))
                {
                    Directory.Delete(path, true);
                }
            }
            catch (IOException)
            {
                // Папка была заблокирована и будет удалена при следующем запуске приложения.
            }
        }

        private bool IsFilesInFolderLocked(string path)
        {
            bool result = false;
            if (Directory.Exists(path))
            {
                var directory = new System.IO.DirectoryInfo(path);

                foreach (var file in directory.GetFiles("*.*", System.IO.SearchOption.AllDirectories))
                {
                    // The |= keeps probing every file rather than stopping at the first locked
                    // one. A missing folder reports false.
                    result |= IsFileLocked(file);
                }
            }
            return result;
        }

        private bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                // Opening with FileShare.None fails with an IOException whenever another handle is
                // open. The stream is closed at once so the probe does not hold the file itself.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            return false;
        }

        private bool UnZipGroupFile(string sourceArchiveFileName, string destination)
        {
            try
            {
                if (!Directory.Exists(destination))
                {
                    Directory.CreateDirectory(destination);
                }

                string destinationRoot = Path.GetFullPath(destination);
                // The trailing separator keeps the prefix test below from accepting a sibling
                // folder, for example ...\Vintage2 when the root is ...\Vintage\.
                if (!destinationRoot.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                {
                    destinationRoot += Path.DirectorySeparatorChar;
                }

                using (ZipArchive archive = System.IO.Compression.ZipFile.Open(sourceArchiveFileName, ZipArchiveMode.Read, Encoding.UTF8))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries.ToList())
                    {
                        // Zero-length entries are skipped, which covers directory entries and
                        // empty files alike.
                        if (entry.Length != 0)
                        {
                            // The entry name is cleaned first, and GetFullPath resolves any ".."
                            // segments. An entry that resolves outside destinationRoot is skipped.
                            var fullName = Path.GetFullPath(Path.Combine(destination, ReplaceIllegalCharters(entry.FullName)));
                            if (!fullName.StartsWith(destinationRoot, StringComparison.OrdinalIgnoreCase))
                            {
                                continue;
                            }
                            string directoryName = Path.GetDirectoryName(fullName);
                            if (!Directory.Exists(directoryName))
                            {
                                Directory.CreateDirectory(directoryName);
                            }

                            // Entries whose path contains __MACOSX are not written, although their
                            // folder was already created above.
                            if (!fullName.Contains("__MACOSX"))
                            {
                                entry.ExtractToFile(fullName, true);
                            }
                        }
                    }
                }
                // Any exception returns false, and files already extracted before it stay on disk.
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Заменяем недопустимые символы в имени пресета на "_".
        /// </summary>
        private string ReplaceIllegalChartersInPresetName(string presetName)
        {
            // Each ?, colon, invalid path character or invalid file-name character becomes "_", so
            // "Warm/Cold: v2" becomes "Warm_Cold_ v2".
            var invalidChars = "?:" + new string(Path.GetInvalidPathChars()) + new string(Path.GetInvalidFileNameChars());
            var regexInvalidChars = new Regex(string.Format("[{0}]",
              Regex.Escape(invalidChars)));
            return regexInvalidChars.Replace(presetName, "_");
        }

        private string ReplaceIllegalCharters(string pathName)
        {
            // Invalid file-name characters are left out of this set, so the separators in an
            // entry's path survive: "Pack/a:b.png" becomes "Pack/a_b.png".
            var invalidChars = "?:" + new string(Path.GetInvalidPathChars());
            var regexInvalidChars = new Regex(string.Format("[{0}]",
              Regex.Escape(invalidChars)));
            return regexInvalidChars.Replace(pathName, "_");
        }

        public IEnumerable<IFiltersGroupDTO> GetPresetsGroup(int idGroup)
        {
            return _storage.GetPresetsGroup(idGroup);
        }


        internal IFiltersGroupDTO LoadPreset(Stream stream, string path, string presetName, int idGroup)
        {
            // The plist root is expected to be a dictionary; the result of DeserializePreset is
            // returned as it stands.
            var presetDictionary = PList.Load(stream) as DictionaryNode;
            var preset = DeserializePreset.GetPreset(presetDictionary, path, presetName, idGroup);
            return preset;
        }


        internal IFiltersGroupDTO SaveToFile(FiltersGroupDTO preset)
        {

            string filename = preset.Name;
            // A null result means the folder had to be created, so FileIsExists reports no clash
            // and the first name is used.
            var filesPath = OpenOrCreateFolder(_userPresetsPath);
            ushort i = 1;
            // Appends 1, 2, … until the name is free. If "Warm" exists, the preset is saved as
            // "Warm1", and if that exists too, as "Warm2".
            while (FileIsExists(filesPath, _userPresetsPath, filename))
                filename = $"{preset.Name}{i++}";

            preset.Name = filename;
            var newNameFile = filename + _presetFileExtension;
            // A preset with resources is laid out as <user
            // folder>\<name><extension>\Contents\preset.lmp, and the serializer receives that
            // Contents path.
            var pathToContents = Path.Combine(_userPresetsPath, newNameFile, _contentPresetDirectory);
            var serialaser = new SerializePreset(preset, preset.Priority, pathToContents);


            var presetNode = serialaser.Serialize();
            var filePath = Path.Combine(pathToContents, _filePresetInfo);
            // Without resources, the preset is saved as a single file, <user
            // folder>\<name><extension>.
            if (serialaser.ListResources.Count == 0)
            {
                pathToContents = _userPresetsPath;
                filePath = Path.Combine(_userPresetsPath, newNameFile);
            }
            try
            {
                using (var str = File.Open(filePath, FileMode.OpenOrCreate))
                {
                    PList.Save(presetNode, str, PListFormat.Xml);
                }
            }
            catch (Exception e)
            {
                // On failure the user sees a message box and null is returned, which makes
                // AddNewPreset return null as well.
                MessageBox.Show(TranslatorExtension.Translate("Error, preset is not saved.") + "\n" + e.Message,
                    TranslatorExtension.ReplaceAppName("<AppName>"));
                return null;
            }

            // The preset is reloaded from disk into group 2, so the returned object carries
            // PresetFilePath and the values as they were written.
            return LoadPreset(filePath, preset.Name, 2);
        }



        internal bool TryExportPreset(FiltersGroupDTO preset, string destinationPath)
        {
            // Returns false without a message when there is no preset or no destination.
            if (preset is null || string.IsNullOrEmpty(destinationPath))
                return false;
            try
            {
                DictionaryNode presetNode;
                using (var source = File.Open(preset.PresetFilePath, FileMode.Open))
                {
                    presetNode = PList.Load(source) as DictionaryNode;
                    // The copy gets a new uuid so that it does not share the source preset's
                    // identity.
                    presetNode["uuid"] = new StringNode(_numGenerator.GetNextGUID());
                }
                if (presetNode != null)
                    using (var destination = File.Open(destinationPath, FileMode.Create))
                    {
                        PList.Save(presetNode, destination, PListFormat.Xml);
                    }
            }
            catch (Exception e)
            {
                MessageBox.Show(TranslatorExtension.Translate("Error, preset is not saved.") + "\n" + e.Message,
                    TranslatorExtension.ReplaceAppName("<AppName>"));
                return false;
            }
            return true;
        }

        private IEnumerable<string> OpenOrCreateFolder(string path)
        {
            // Returns the folder's files, or null right after creating a missing folder, which
            // callers read as "no files yet".
            var filesPath = new List<string>();
            if (Directory.Exists(path))
            {
                filesPath.AddRange(Directory.EnumerateFiles(path));
                return filesPath;
            }
            Directory.CreateDirectory(path);
            return null;
        }

        private bool FileIsExists(IEnumerable<string> filesPath, string userPresetsPath, string fileName)
        {
            if (filesPath is null)
                return false;
            // A name is taken either by a folder named after the preset file (the layout for
            // presets with resources) or by any file with the same name. The file match ignores
            // case and extension.
            if (Directory.Exists(Path.Combine(userPresetsPath, fileName + _presetFileExtension)))
                return true;
            return filesPath.Any(path => Path.GetFileNameWithoutExtension(path).Equals(fileName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Сериализация пресетов для плагина
        /// </summary>
        private void SerializePresetForPlugin()
        {
            // Only the presets of group 1 are written out, together with the group registry. This
            // runs after a full load and after each preset added.
            var serializeSet = new SerializePresetForPlugin();
            var presets = GetPresetsGroup(1);

            serializeSet.Serialize(presets, _storageGroupPreset);
        }

        private bool IsCompositePreset(IFiltersGroupDTO preset, string presetDirectory)
        {
            // A null preset or a missing directory counts as not composite, so callers treat the
            // preset as a single file.
            if (preset is null || !Directory.Exists(presetDirectory))
                return false;
            // A preset outside the user folder whose file sits in an existing Contents folder
            // counts as composite, so the preset's root is one level up.
            return presetDirectory != _userPresetsPath
                && string.Equals(Path.GetFileName(presetDirectory), _contentPresetDirectory.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase);
        }

    }
}
