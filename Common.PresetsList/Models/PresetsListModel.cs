/*
 * Connects the presets list view to the current image document. Document, layer, filter, history
 * and preset events arrive from the Prism aggregator on the UI thread, and the model turns them
 * into view events. It caches the document's services and the current layer, and keeps the
 * PresetItemModel list for the selected group; uuid lookups against that list decide which preset
 * shows as active and which one receives amount changes. A valid image load state triggers the
 * first fill: the current layer is read, the groups are published, InitGroup is selected and any
 * plugin preset is applied. Most public and internal calls need a loaded document, because they
 * use _presetsService or _layersService directly.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.DTO;
using Common.Core.Events;
using Common.Core.Events.DocumentEvents;
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Core.Services;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.PresetsList.PresetListEventArgs;
using Common.Core.Interfaces.Filters;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Common.Core.Containers;
using System.IO;
using Common.Plugin;

namespace Common.PresetsList.Models
{
    public class PresetsListModel
    {
        private ILayersService _layersService;
        private FiltersService _filterService;
        private PresetsService _presetsService;
        /// <summary>
        /// Null until a group is loaded and emptied when the image becomes invalid.
        /// GetItemModelByDTO searches it for every uuid-to-item match.
        /// </summary>
        private IList<PresetItemModel> _presetModels;
        /// <summary>
        /// Zero after a reset, which means no group is loaded. CreateOrUpdateGroupPreset rebuilds
        /// the list only when the requested id differs from this value.
        /// </summary>
        private int _idGroupSelected;
        private ILayer _currentLayer;
        private IPluginManager _pluginManager;
        /// <summary>
        /// Group loaded after a valid image load and used again when the selected group is deleted.
        /// </summary>
        private readonly int InitGroup = 5;
        private OpenFileDialog _openFileDialog;
        /// <summary>
        /// Starts false, so the first valid load state counts as a change and fills the list.
        /// </summary>
        private bool _isImageStateValid;
        private ProcessingSettings _processingSettings;

        /// <summary>
        /// The no-op default handlers let these events be invoked without a null check.
        /// GroupPresetChanged has no default, so RaiseGroupPresetChanged calls it with ?.Invoke.
        /// </summary>
        public event EventHandler<PresetsEventArgs> PresetsUpdated = (e, i) => { };
        public event EventHandler<PresetEventArgs> PreviewUpdated = (e, i) => { };
        public event EventHandler<PresetEventArgs> ActivePreset = (e, i) => { };
        public event EventHandler<PresetEventArgs> DeletePreset = (e, i) => { };
        public event EventHandler<AmountPresetEventAgrs> AmountChanged = (e, i) => { };
        public event Action<IEnumerable<GroupPreset>> GroupPresetChanged;

        public PresetsListModel(ProcessingSettings processingSettings)
        {
            _processingSettings = processingSettings;
            Init();
        }

        private void Init()
        {
            var eventAggregator = EventContainer.EventInstance.EventAggregator;
            // Every handler runs on the UI thread because each one raises view events, and
            // OnLoadNewGroup can show a dialog.
            eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<ImageLoadStateChanged>().Subscribe(OnImageLoadStateChanged,ThreadOption.UIThread);
            eventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<DocumentContentChangedEvent>().Subscribe(OnDocumentContentChangedEvent, ThreadOption.UIThread);
            eventAggregator.GetEvent<FiltersAmountChanged>().Subscribe(OnFiltersAmountChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<FiltersInLayerChanged>().Subscribe(OnFiltersInLayerChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<UpdatePresetPreview>().Subscribe(OnPresetPreviewChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<PresetAdded>().Subscribe(OnPresetAdded, ThreadOption.UIThread);
            eventAggregator.GetEvent<LoadNewGroup>().Subscribe(OnLoadNewGroup, ThreadOption.UIThread);
            eventAggregator.GetEvent<UserChangedStep>().Subscribe(OnHistoryUserChangedStep, ThreadOption.UIThread);
            eventAggregator.GetEvent<PresetsPreviewUpdated>().Subscribe(OnPresetPreviewsUpdated, ThreadOption.UIThread);

            _pluginManager = PluginManager.Instance;
            _openFileDialog = OpenFileDialogHelper.CreateGroupPresetOpenFileDialog(_processingSettings.PresetGroupFileExtension);
            
            // A preset file path stored in the application properties at startup is loaded right
            // away. OnLoadNewGroup then clears it so that it is consumed only once.
            if (System.Windows.Application.Current.Properties["PresetsFilePathArgName"] != null)
            {
                OnLoadNewGroup();
            }
        }

        /// <summary>
        /// A null document sets all three services to null. The current layer is also cleared, and
        /// because OnCurrentLayerChanged ignores events while it is null, only ResetImageState can
        /// set the first layer.
        /// </summary>
        private void OnNewDocumentChanged(IImageDocument document)
        {
            _filterService = document?.FiltersService;
            _layersService = document?.LayersService;
            _presetsService = document?.PresetsService;
            _currentLayer = null;
            ResetImageState();
        }

        /// <summary>
        /// Acts only when validity actually flips, so repeated valid or invalid states do nothing.
        /// </summary>
        private void OnImageLoadStateChanged(ImageLoadState state)
        {
            if(state.IsValidInitialState == _isImageStateValid)
            {
                return;
            }
            _isImageStateValid = state.IsValidInitialState;
            ResetImageState();
        }

        private void ResetImageState()
        {
            // Invalid state: the view receives an empty list as a New update, no groups are
            // published, and the group id returns to 0 so that the next valid state reloads.
            if (!_isImageStateValid)
            {
                if(_presetModels != null && _presetModels.Any())
                {
                    _presetModels.Clear();
                    PresetsUpdated.Invoke(this, new PresetsEventArgs(_presetModels, InitGroup, PresetsEventArgs.TypeUpdate.New));
                    _idGroupSelected = 0;
                    RaiseGroupPresetChanged(null);
                }
            } 
            else
            {
                var currentLayer = _layersService?.GetCurrentLayer();
                if (currentLayer == null)
                {
                    return;
                }
                // LayerChanged passes the already selected id, so it only re-sends the current
                // list. The group itself is loaded by the SelectedGroupPresets(InitGroup) call
                // below.
                LayerChanged(currentLayer);
                var groups = GetGroups();
                RaiseGroupPresetChanged(groups);
                SelectedGroupPresets(InitGroup);

                SetPresetFromPlugin();
            }
        }

        /// <summary>
        /// A path left in the application properties takes priority over the file dialog.
        /// </summary>
        private void OnLoadNewGroup()
        {
            if (System.Windows.Application.Current.Properties["PresetsFilePathArgName"] != null)
            {
                var path = System.Windows.Application.Current.Properties["PresetsFilePathArgName"].ToString();
                System.Windows.Application.Current.Properties["PresetsFilePathArgName"] = null;
                AddNewGroup(path);
            } 
            else
            {
                if (_openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    AddNewGroup(_openFileDialog.FileName);
                }
            }
        }

        public void AddNewGroup(string filePath)
        {
            int groupId;

            // When no document is open, the group is added to the shared storage instead of the
            // document's service.
            if (_presetsService == null)
            {
                groupId = AppStorages.PresetsStorage.AddNewGroup(filePath);
            }
            else
            {
                groupId = _presetsService.AddNewGroup(filePath);
            }

            // A return value of −1 means the group was not added, and then nothing is raised.
            // SelectedGroupPresets does nothing while no layer is current.
            if (groupId != -1)
            {
                RaiseGroupPresetChanged(GetGroups());
                SelectedGroupPresets(groupId);
                // Only the fixed sentence goes through Translate; the quoted file name is
                // prepended untranslated.
                System.Windows.Forms.MessageBox.Show($"'{Path.GetFileNameWithoutExtension(filePath)}'" + " has been successfully added.\\nYou can access these presets from the presets window.".Translate());
            }
        }
        public void CopyCustomPreset(IFiltersGroupDTO preset, string newPlacePath)
        {
            _presetsService.CopyPreset(preset, newPlacePath);
        }

        /// <summary>
        /// The preset is removed in the service first. The view is notified only if the preset is
        /// in the loaded group.
        /// </summary>
        public void DeleteCustomPreset(IFiltersGroupDTO preset)
        {
            _presetsService.DeletePreset(preset);
            var item = GetItemModelByDTO(preset.Uuid);
            if(item == null)
            {
                return;
            }
            DeletePreset?.Invoke(this, new PresetEventArgs(item));
        }

        public void DeleteCustomPresetsGroup(GroupPreset group)
        {
            _presetsService.DeleteGroup(group);
            RaiseGroupPresetChanged(GetGroups());
            // When the deleted group is the one shown, the view falls back to InitGroup.
            if(group.Id == _idGroupSelected)
            {
                SelectedGroupPresets(InitGroup);
            }
        }

        public string GetGroupDisplayName(string name)
        {
            // Without a document, or when the service returns null, the name is returned
            // unchanged.
            return _presetsService?.GetGroupDisplayName(name) ?? name;
        }

        /// <summary>
        /// After an undo or redo step, the active preset and its amount are sent again for the
        /// restored state.
        /// </summary>
        private void OnHistoryUserChangedStep()
        {
            SelectPreset();
            if(_currentLayer != null)
            {
                FiltersAmountChanged(_currentLayer.FiltersGroup, _currentLayer.FiltersAmount);
            }
        }

        private void OnFiltersInLayerChanged(ILayer layer)
        {
            SelectPreset();
        }

        private void OnFiltersAmountChanged(FiltersAmountChangedParameters parameters)
        {
            FiltersAmountChanged(parameters.Layer.FiltersGroup, parameters.Amount);
        }

        private void SelectPreset()
        {
            ActivePreset.Invoke(this, new PresetEventArgs(GetPresetForCurrentLayer()));
        }

        /// <summary>
        /// Returns null when there is no layer or the layer's preset has been modified since it was
        /// applied, so no preset shows as active. It also returns null when the preset is not in
        /// the loaded group.
        /// </summary>
        private PresetItemModel GetPresetForCurrentLayer()
        {
            if (_currentLayer == null)
            {
                return null;
            }
            if (_currentLayer.IsPresetChanged)
            {
                return null;
            }
            return GetItemModelByDTO(_currentLayer.FiltersGroup.Uuid);
        }

        private void OnPresetPreviewChanged(PresetUpdatePreviewParameters param)
        {
            var item = GetItemModelByDTO(param.Uuid);
            if (item == null)
            {
                return;
            }
            item.PictureSource = param.Preview;
        }
        private void OnPresetAdded(PresetAddedParamters param)
        {
            // New presets are inserted only while group 1 or group 2 is shown.
            if(_idGroupSelected != 2 &&
                _idGroupSelected != 1)
            {
                return;
            }

            PresetItemModel itemPreset = new PresetItemModel(_presetsService.GetPreset(param.Uuid), this);
            // The position comes from the service and must be within 0 to the list's count for
            // Insert.
            itemPreset.Position = _presetsService.GetPresetPositionInGroup(param.Uuid, _idGroupSelected);
            _presetModels.Insert(itemPreset.Position, itemPreset);
            PreviewUpdated.Invoke(this, new PresetEventArgs(itemPreset));

            SelectPreset();
        }


        private void OnCurrentLayerChanged(ILayer layer)
        {
            // Skips null layers, a missing document and re-selection of the same layer. It also
            // skips while no layer has been set yet.
            if(layer == null || _filterService == null || _currentLayer == null ||
                layer.ID == _currentLayer.ID)
            {
                return;
            }
            LayerChanged(layer);
        }

        /// <summary>
        /// Both refresh handlers re-run the layer update with the current layer and leave it
        /// unchanged.
        /// </summary>
        private void OnPresetPreviewsUpdated()
        {
            LayerChanged(_currentLayer);
        }

        private void OnDocumentContentChangedEvent()
        {
            LayerChanged(_currentLayer);
        }

        private void RaiseGroupPresetChanged(IEnumerable<GroupPreset> groups)
        {
            GroupPresetChanged?.Invoke(groups);
        }

        /// <summary>
        /// The layer is stored first, so that SelectPreset and the lookups below read the new
        /// layer.
        /// </summary>
        private void LayerChanged(ILayer layer)
        {
            _currentLayer = layer;
            if (layer != null)
            {
                _presetsService.PresetsPreviewLayerChanged(layer);
                SelectPreset();
                FiltersAmountChanged(layer.FiltersGroup, layer.FiltersAmount);
                CreateOrUpdateGroupPreset(_idGroupSelected);
            }
        }

        private void CreateOrUpdateGroupPreset(int idGroup)
        {
            if(_currentLayer == null)
            {
                return;
            }

            // Example: with group 5 shown, a request for 2 fetches group 2, builds new models and
            // sends New, while a request for 5 re-sends the same list as Update.
            PresetListEventArgs.PresetsEventArgs.TypeUpdate UpdateType = PresetsEventArgs.TypeUpdate.Update;
            
            if(idGroup != _idGroupSelected)
            {
                var groupPresetsDTO_list = _presetsService.GetGroupPreset(idGroup);
                _presetModels = groupPresetsDTO_list
                .Select(dto => new PresetItemModel(dto, this)).ToList();
                _idGroupSelected = idGroup;
                UpdateType = PresetListEventArgs.PresetsEventArgs.TypeUpdate.New;
            }

            PresetsUpdated.Invoke(this, new PresetsEventArgs(_presetModels, _idGroupSelected, UpdateType));
        }

        private IEnumerable<GroupPreset> GetGroups()
        {
            return _presetsService?.GetGroups();
        }

        /// <summary>
        /// Ignored while no document or no item is set.
        /// </summary>
        internal void PresetSelected(PresetItemModel selectedItem)
        {
            if(_filterService == null || selectedItem == null)
            {
                return;
            }
            // The clone gives the background task its own copy rather than the item's DTO.
            // Navigation to the adjust module happens at once, without waiting for SetPreset.
            var clonePreset = (IFiltersGroupDTO)((FiltersGroupDTO)selectedItem.DTO).Clone();
            Task.Run(() =>            
            {
                _presetsService.SetPreset(clonePreset);
            });

            if (NavigationManager.Instance.GetCurrentModule() != NavigationToViewEnum.ADJUST)
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.ADJUST);
            }
        }

        internal void UpdateFiltersAmount(IFiltersGroupDTO dto, double amount)
        {
            // Sets the amount on the current layer through the layers service.
            _layersService.SetCurrentFiltersAmount(amount);
        }

        internal void PreviewUpdateFiltersAmount(IFiltersGroupDTO dto, double amount)
        {
            // A preview amount is applied only while a layer is current.
            if(_currentLayer != null)
            {
                _layersService.PreviewUpdateFiltersAmount(_currentLayer.ID, amount);
            }
        }

        internal void UpdateFavorite(IFiltersGroupDTO dto, bool isFavorite)
        {
            _presetsService.UpdatePresetFavorite(dto.Uuid, isFavorite);
            // Unmarking a preset while group 3 is shown removes its item from the view.
            if(!isFavorite && _idGroupSelected == 3)
            {
                var item = GetItemModelByDTO(dto.Uuid);
                if(item == null)
                {
                    return;
                }
                DeletePreset?.Invoke(this, new PresetEventArgs(item));
            }
        }

        internal void UpdatePreviewPreset(PresetItemModel presetModel)
        {
            // Previews are requested for a clone of each DTO.
            _presetsService.GetPreviewForPreset((IFiltersGroupDTO)((FiltersGroupDTO)presetModel.DTO).Clone());
        }

        internal void UpdatePreviewPreset(IEnumerable<PresetItemModel> presetsModelList)
        {
            var listPresetDTO = new List<IFiltersGroupDTO>();
            presetsModelList.ToList().ForEach(preset =>
            {
                listPresetDTO.Add((IFiltersGroupDTO)((FiltersGroupDTO)preset.DTO).Clone()); 
            });
            _presetsService.GetPreviewForPreset(listPresetDTO);
        }

        /// <summary>
        /// Does nothing while no layer is current. Otherwise it notifies the service, rebuilds or
        /// re-sends the list, and then sends the active preset and its amount.
        /// </summary>
        internal void SelectedGroupPresets(int idGroup)
        {
            if(_currentLayer == null)
            {
                return;
            }
            _presetsService.PresetsPreviewGroupChanged(_currentLayer);
            CreateOrUpdateGroupPreset(idGroup);
            SelectPreset();
            FiltersAmountChanged(_currentLayer.FiltersGroup, _currentLayer.FiltersAmount);
        }

        public void UpdatePreset(string name)
        {
            _presetsService.SavePreset(name);
        }

        public IFiltersGroupDTO RenamePreset(string newPath, string newName)
        {
            // The preset is looked up within the selected group.
            return _presetsService.UpdatePresetFromFile(newPath, newName, _idGroupSelected);
        }

        public void OverlayPreset()
        {
            _layersService?.AddAdjustmentLayerAfterCurrent();
        }

        private void FiltersAmountChanged(IFiltersGroupDTO dto, double amount)
        {
            // Amount updates reach the view only for a preset in the loaded group.
            var item = GetItemModelByDTO(dto.Uuid);
            if(item == null)
            {
                return;
            }
            AmountChanged.Invoke(this, new AmountPresetEventAgrs(item, amount));
        }
        
        private PresetItemModel GetItemModelByDTO(string uuid)
        {
            if(_presetModels == null)
            {
                return null;
            }
            // Uses the first item whose uuid matches exactly, with a case-sensitive ordinal string
            // comparison.
            return _presetModels.FirstOrDefault(item => item.DTO.Uuid.Equals(uuid));
        }

        private void SetPresetFromPlugin()
        {
            // Only in plugin mode with a preset uuid set. Unlike PresetSelected, the preset is
            // applied synchronously, before the active preset is sent.
            if (!_pluginManager.IsPluginMode || string.IsNullOrEmpty(_pluginManager.PresetUuid)) return;

            var pluginPreset = _presetsService.GetPreset(_pluginManager.PresetUuid);
            _presetsService.SetPreset(pluginPreset);
            SelectPreset();
        }
    }
}
