/*
 * Keeps filter-group presets in two in-memory maps: standard presets, keyed by a caller-supplied
 * id, and user presets (IdGroup 2), keyed by their own ID. GetStoragePresetsGroup builds each
 * virtual group from the stored instances and sorts it. The public readers clone those instances
 * before returning them, while favorite updates and LoadFavoriteFromSettings change the stored
 * instances in place. Favorite flags are mirrored to CommonSettings, and LoadFavoriteFromSettings
 * marks only presets already added when it runs.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.Containers;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Settings;

namespace Common.Core.Storages
{
    internal class StoragePresets
    {
        /// <summary>
        /// Standard presets, keyed by the id passed to Add rather than by the preset's own ID.
        /// </summary>
        private Dictionary<int, FiltersGroupDTO> _standartPresets;
        /// <summary>
        /// User presets, those with IdGroup 2, keyed by their own ID; UpdatePresetByUuid replaces
        /// values here under the existing key.
        /// </summary>
        private Dictionary<uint, FiltersGroupDTO> _userPresets;
        /// <summary>
        /// Accepts every preset; the Get*Presets helpers fall back to it when they get no filter.
        /// </summary>
        private static System.Func<FiltersGroupDTO, bool> defaultPredicate = x => true;

        public StoragePresets()
        {
            _standartPresets = new Dictionary<int, FiltersGroupDTO>();
            _userPresets = new Dictionary<uint, FiltersGroupDTO>();
        }

        /// <summary>
        /// Looks up each preset of the group in the standard map by ID and removes it by its key.
        /// Single throws unless exactly one standard preset carries that ID. The loop walks clones,
        /// so removing entries does not disturb the iteration.
        /// </summary>
        internal void RemovePresetsByGroup(int groupId)
        {
            var presetList = GetPresetsGroup(groupId);

            foreach (var presetItem in presetList)
            {
                var presetPair = _standartPresets.Single(x => x.Value.ID == presetItem.ID);
                _standartPresets.Remove(presetPair.Key);
            }
        }

        /// <summary>
        /// Removes the user preset whose ID matches; Single throws if none or more than one
        /// matches.
        /// </summary>
        internal void RemovePreset(IFiltersGroupDTO preset)
        {
            var presetPair = _userPresets.Single(x => x.Value.ID == preset.ID);

            _userPresets.Remove(presetPair.Key);
        }

        /// <summary>
        /// Presets with IdGroup 2 go to the user map under data.ID, and idPreset is ignored; all
        /// others go to the standard map under idPreset. Dictionary.Add throws on a duplicate key
        /// in either map.
        /// </summary>
        internal void Add(int idPreset, FiltersGroupDTO data)
        {
            if (data.IdGroup == 2)
            {
                _userPresets.Add(data.ID, data);
            }
            else
            {
                _standartPresets.Add(idPreset, data);
            }
        }

        /// <summary>
        /// Reads only standard presets by their Add key; a missing key leaves presetDto null, so
        /// the result is null rather than an exception.
        /// </summary>
        internal IFiltersGroupDTO GetValue(int idPreset)
        {
            _standartPresets.TryGetValue(idPreset, out var presetDto);
            return (IFiltersGroupDTO) presetDto?.Clone();
        }

        /// <summary>
        /// Returns the zero-based index of the preset within the group, in the order
        /// GetStoragePresetsGroup sorts it, or -1 when no preset in that group has the uuid.
        /// </summary>
        internal int GetPresetPositionInGroup(string uuid, int idGroup)
        {
            var group = GetStoragePresetsGroup(idGroup);
            if (group == null)
            {
                return -1;
            }

            var preset = group.Find(x => x.Uuid == uuid);
            if (preset == null)
                return -1;

            return group.IndexOf(preset);
        }

        /// <summary>
        /// Searches group 1, which spans standard and user presets, and returns a clone of the
        /// first uuid match or null.
        /// </summary>
        internal IFiltersGroupDTO GetPreset(string uuid)
        {
            return (IFiltersGroupDTO) GetStoragePresetsGroup(1)
                .FirstOrDefault(x => x.Uuid == uuid)?.Clone();
        }

        internal IEnumerable<IFiltersGroupDTO> GetPresetsGroup(int idGroup)
        {
            return ClonePresetList(GetStoragePresetsGroup(idGroup));
        }

        /// <summary>
        /// Changes the stored instance, not a clone, so later reads see the flag. The settings list
        /// is updated too, so the flag comes back through LoadFavoriteFromSettings. An unknown uuid
        /// changes nothing.
        /// </summary>
        internal void UpdatePresetFavorite(string uuid, bool isFavorite)
        {
            var preset = GetStoragePresetsGroup(1).Find(x => x.Uuid == uuid);
            if (preset == null)
                return;

            preset.IsFavorite = isFavorite;

            if (isFavorite)
            {
                CommonSettings.Instance.AddFavoritePreset(preset.Uuid);
            }
            else
            {
                CommonSettings.Instance.DeleteFavoritePreset(preset.Uuid);
            }
        }

        /// <summary>
        /// Only user presets can be replaced: the stored entry with the same Uuid is swapped for
        /// the passed instance under its existing key, and a clone of it is returned. A null result
        /// means the argument is not a FiltersGroupDTO or no user preset has that Uuid.
        /// </summary>
        internal IFiltersGroupDTO UpdatePresetByUuid(IFiltersGroupDTO preset, int idGroup)
        {
            IFiltersGroupDTO result = null;
            FiltersGroupDTO newGroup = preset as FiltersGroupDTO;

            if (newGroup != null)
            {
                // FirstOrDefault yields a default pair with key 0 and a null value when nothing
                // matches, so the null value check below rejects a miss.
                var keyPair = _userPresets.FirstOrDefault(pair => pair.Value.Uuid == preset.Uuid);

                if (keyPair.Value != null)
                {
                    _userPresets[keyPair.Key] = newGroup;
                    return _userPresets[keyPair.Key].Clone() as IFiltersGroupDTO;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a fresh list of the stored instances for a group id. Group 1 is every preset
        /// sorted by name, 2 the user presets, 3 every favorite, and any other id the standard
        /// presets whose IdGroup equals it. Every group other than 1 is ordered by priority.
        /// </summary>
        private List<FiltersGroupDTO> GetStoragePresetsGroup(int idGroup)
        {
            var presetsGroup = new List<FiltersGroupDTO>();
            switch (idGroup)
            {
                case 1:

                    presetsGroup.AddRange(GetStandartPresets());
                    presetsGroup.AddRange(GetUserPresets());
                    presetsGroup = SortList(idGroup, presetsGroup, false);
                    break;

                case 2:

                    presetsGroup.AddRange(GetUserPresets());
                    presetsGroup = SortList(idGroup, presetsGroup, true);
                    break;

                case 3:

                    presetsGroup.AddRange(GetStandartPresets(x => x.IsFavorite));
                    presetsGroup.AddRange(GetUserPresets(x => x.IsFavorite));
                    presetsGroup = SortList(idGroup, presetsGroup, true);
                    break;

                default:

                    presetsGroup.AddRange(GetStandartPresets(x => x.IdGroup == idGroup));
                    presetsGroup = SortList(idGroup, presetsGroup, true);
                    break;
            }

            return presetsGroup;
        }

        /// <summary>
        /// The second OrderBy is a stable sort, so Priority is the primary key and Name breaks
        /// ties. For group 4 with A at priority 1, B at 3 and C at 3, the result is B, C, A; for a
        /// group id above 11, priority ascends, giving A, B, C.
        /// </summary>
        private List<FiltersGroupDTO> SortList(int idGroup, List<FiltersGroupDTO> list, bool sortByPriority = true)
        {
            if (sortByPriority)
            {
                if (idGroup > 11)
                {
                    return list.OrderBy(y => y.Name).OrderBy(x => x.Priority).ToList();
                }
                return list.OrderBy(y => y.Name).OrderByDescending(x => x.Priority).ToList();
            }
            return list.OrderBy(y => y.Name).ToList();
        }

        /// <summary>
        /// Returns copies so callers cannot alter stored presets through the result.
        /// </summary>
        private IEnumerable<FiltersGroupDTO> ClonePresetList(List<FiltersGroupDTO> presetList)
        {
            var listResult = new List<FiltersGroupDTO>();

            presetList.ForEach(x => listResult.Add((FiltersGroupDTO) x.Clone()));

            return listResult;
        }

        private List<FiltersGroupDTO> GetUserPresets(System.Func<FiltersGroupDTO, bool> predicate = null)
        {
            if (predicate == null)
            {
                predicate = defaultPredicate;
            }
            return _userPresets.Select(item => item.Value).Where(predicate).ToList();
        }

        private List<FiltersGroupDTO> GetStandartPresets(System.Func<FiltersGroupDTO, bool> predicate = null)
        {
            if (predicate == null)
            {
                predicate = defaultPredicate;
            }
            return _standartPresets.Select(item => item.Value).Where(predicate).ToList();
        }

        /// <summary>
        /// Marks stored presets whose Uuid is in the saved favorites list. Uuids with no loaded
        /// preset are ignored, and flags already set are never cleared here.
        /// </summary>
        internal void LoadFavoriteFromSettings()
        {
            var favoritePresets = CommonSettings.Instance.GetFavoritePresets();
            var allPresets = GetStoragePresetsGroup(1);

            favoritePresets.ToList().ForEach(x =>
            {
                var findPreset = allPresets.FirstOrDefault(y => y.Uuid == x);
                if (findPreset != null)
                {
                    findPreset.IsFavorite = true;
                }
            });
        }
    }
}
