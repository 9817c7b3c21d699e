/*
 * Serves the preset UI: most methods forward to PresetsStorage for files, groups, positions and
 * favorites, or to PresetsManager for saving and preview images. SetPreset is the one method that
 * changes layer data. Under a lock, it replaces the current layer's filter group with the given
 * preset and records a history step for non-null presets. A private helper walks a preset's
 * effects and swaps image and cube file paths for values returned by the cache manager.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers;
using Common.Core.Models.History;
using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Localizer.Helpers;

namespace Common.Core.Services
{
    /// <summary>
    /// PresetsService.
    /// </summary>
    public class PresetsService
    {
        private History _history;
        private ILayersManager _layersManager;
        /// <summary>
        /// Handles saving and preview images, and receives layer and group change notices.
        /// </summary>
        private PresetsManager _presetsManager;
        /// <summary>
        /// Backs every lookup, file, group and favorite operation.
        /// </summary>
        private PresetsStorage _storage;
        /// <summary>
        /// Used only when caching optional data files.
        /// </summary>
        private CacheManager _cacheManager;
        /// <summary>
        /// Lock that makes SetPreset's current-layer read, comparison and group update run as one
        /// unit.
        /// </summary>
        private object _syncObject;

        /// <summary>
        /// PresetsService constructor.
        /// </summary>
        public PresetsService(History history, 
            ILayersManager layersManager,
            CacheManager cacheManager,
            PresetsManager presetsManager,
            PresetsStorage storage)
        {
            _history = history;
            _layersManager = layersManager;
            _presetsManager = presetsManager;
            _cacheManager = cacheManager;
            _storage = storage;
            _syncObject = new object();
        }

        /// <summary>
        /// Save current workspace as new preset.
        /// </summary>
        public void SavePreset(string newPresetName)
        {
            // Saving goes through the presets manager and adds no history step.
            _presetsManager.AddNewPreset(newPresetName);
        }

        /// <summary>
        /// UpdatePresetFromFile
        /// Update preset config values for default values.
        /// </summary>
        public IFiltersGroupDTO UpdatePresetFromFile(string path, string name, int idGroup)
        {
            // Loads the preset from the file under the given group, then updates it through
            // storage by uuid and returns that updated object rather than the loaded one.
            var oldPreset = _storage.GetPresetFromFile(path, name, idGroup);
            var updatedPreset = _storage.UpdatePresetByUuid(oldPreset, idGroup);

            return updatedPreset;
        }

        /// <summary>
        /// GetPreset.
        /// Returns preset by its id.
        /// </summary>
        public IFiltersGroupDTO GetPreset(int idPreset)
        {
            return _storage.GetPreset(idPreset);
        }

        /// <summary>
        /// SetPreset data in layer container.
        /// </summary>
        public void SetPreset(IFiltersGroupDTO presetData)
        {
            lock (_syncObject)
            {
                // With no current layer, nothing is applied or recorded.
                var layer = _layersManager.CurrentLayer;
                if (layer == null)
                    return;

                // Reapplying the active, unmodified preset is skipped; a null preset is not
                // compared here.
                if (presetData != null && layer.FiltersGroup.Uuid == presetData.Uuid && !layer.IsPresetChanged)
                    return;

                // The current layer's group is replaced even when presetData is null; the check
                // below only stops the history step.
                _layersManager.UpdateFilterGroup(_layersManager.CurrentLayer.ID, presetData);

                // If preset data are empty
                if (presetData == null)
                {
                    return;
                }

                // Set changes in history widget
                string historyName = string.Format(TranslatorExtension.Translate("Preset {0}: Activated"), presetData.Name);
                _history.AddStep(historyName);
            }
        }

        /// <summary>
        /// GetPreviewForPreset.
        /// Return preview image for filter group.
        /// </summary>
        public void GetPreviewForPreset(IFiltersGroupDTO preset)
        {
            // Preview generation is delegated to the manager; nothing is returned to the caller.
            _presetsManager.GetPreviewImage(preset);
        }

        /// <summary>
        /// Same as the single-preset overload, for several presets in one call.
        /// </summary>
        public void GetPreviewForPreset(IEnumerable<IFiltersGroupDTO> presets)
        {
            _presetsManager.GetPreviewImage(presets);
        }

        /// <summary>
        /// Tells the presets manager that the layer changed.
        /// </summary>
        public void PresetsPreviewLayerChanged(ILayer layer)
        {
            _presetsManager.LayerChanged(layer);
        }

        /// <summary>
        /// Tells the presets manager that the layer's group changed.
        /// </summary>
        public void PresetsPreviewGroupChanged(ILayer layer)
        {
            _presetsManager.GroupChanged(layer);
        }

        public IFiltersGroupDTO GetPreset(string uuid)
        {
            return _storage.GetPresetByUuid(uuid);
        }

        /// <summary>
        /// Looks up the preset's position within a group through storage.
        /// </summary>
        public int GetPresetPositionInGroup(string uuid, int idGroup)
        {
            return _storage.GetPresetPositionInGroup(uuid, idGroup);
        }

        public int AddNewGroup(string fileName)
        {
            return _storage.AddNewGroup(fileName);
        }

        public void DeleteGroup(GroupPreset group)
        {
            _storage.DeleteGroup(group);
        }

        public void DeletePreset(IFiltersGroupDTO preset)
        {
            _storage.DeletePreset(preset);
        }

        public void CopyPreset(IFiltersGroupDTO preset, string newPlacePath)
        {
            _storage.CopyPreset(preset, newPlacePath);
        }

        public IEnumerable<IFiltersGroupDTO> GetGroupPreset(int idGroup)
        {
            return _storage.GetPresetsGroup(idGroup);
        }

        public IEnumerable<GroupPreset> GetGroups()
        {
            return _storage.GetGroups();
        }

        public void UpdatePresetFavorite(string uuid, bool isFavorite)
        {
            _storage.UpdatePresetFavorite(uuid, isFavorite);
        }

        public string GetGroupDisplayName(string name)
        {
            return _storage.GetGroupDisplayName(name);
        }

        private void CacheFilesFromPreset(IFiltersGroupDTO presetData)
        {
            // Walks every filter of the preset and passes each of its effects to
            // CacheOpationalData.
            foreach (var filter in presetData.Filters)
            {
                filter.Effects.ForEach(effect => CacheOpationalData(effect));
            }
        }

        private void CacheOpationalData(IEffectDTO effect)
        {
            // Only ImageFile and CubeFile effects are changed: OptionalData is read as a string
            // and replaced with the cache manager's result for it.
            var type = effect.OptionalDataType;
            switch (type)
            {
                case Common.Infrastructure.Enums.OptionalDataTypes.ImageFile:
                case Common.Infrastructure.Enums.OptionalDataTypes.CubeFile:
                    var cachedValue = _cacheManager.AddImageFileToCache(effect.OptionalData as string);
                    effect.OptionalData = cachedValue;
                    break;
            }
        }
    }
}
