/*
 * Binds the preset list view to a PresetsListModel that it builds from the processing settings.
 * Init subscribes to the model's events, wires the group view model's callbacks and registers
 * SelectPresetByIndex as the shared SetPreset command action. Model events add, remove, select or
 * refresh PresetItems, and selection, group changes and pack deletion flow back to the model.
 * EmptyListName is recomputed after the list is rebuilt, grows, shrinks or changes group.
 * SelectedIndex only raises a property change, while the SelectedItem setter informs the model and
 * raises nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Core.DataModels;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Common.PresetsList.Models;
using Common.PresetsList.PresetListEventArgs;
using Prism.Commands;

namespace Common.PresetsList.ViewModels
{
    public class PresetsListViewModel : ObservableItem
    {
        private PresetsListModel _model;
        private DelegateCommand _overlayPresetCommand;
        private string             _emptyListName;
        private GroupPresetsViewModel _groupPresetsViewModel;
        private int _selectedIndex;
        private PresetItemViewModel _selectedItem;


        /// <summary>
        /// Класс предназначен для связи View пресетов с ViewModel и Model.
        /// Содержит список и все необходимые свойства для работы с пресетами
        /// </summary>
        /// <param name="processingSettings"></param>
        public PresetsListViewModel(ProcessingSettings processingSettings)
        {
            // The model must exist before Init, which subscribes to its events.
            _model = new PresetsListModel(processingSettings);
            Init();
        }

        /// <summary>
        /// Init fills this with a new collection; the event handlers still check it for null.
        /// </summary>
        public ObservableCollection<PresetItemViewModel> PresetItems { get; set; }

        #region Empty list properties

        /// <summary>
        /// Содержит сообщение, если группа пуста. Если группа не пуста значение равняется пустой строке.
        /// </summary>
        public string EmptyListName
        {
            get { return _emptyListName; }
            set
            {
                // Equal values are skipped so bindings get no redundant notifications; the other
                // properties below follow the same pattern.
                if (_emptyListName != value)
                {
                    _emptyListName = value;
                    RaisePropertyChanged(() => EmptyListName);
                }
            }
        }

        public GroupPresetsViewModel GroupPresetsViewModel
        {
            get { return _groupPresetsViewModel; }
            set
            {
                if (_groupPresetsViewModel != value)
                {
                    _groupPresetsViewModel = value;
                    RaisePropertyChanged(() => GroupPresetsViewModel);
                }
            }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    RaisePropertyChanged(() => SelectedIndex);
                }
            }
        }

        public PresetItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                   // The model receives the item's model, or null when the selection is cleared.
                   _model.PresetSelected(_selectedItem?.Model);
                }
            }
        }

        /// <summary>
        /// The command is created on first access and reused after that.
        /// </summary>
        public DelegateCommand OverlayPresetCommand => _overlayPresetCommand ?? (_overlayPresetCommand = new DelegateCommand(OverlayPresetCommandExecute)); 
        #endregion
      
        private void Init()
        {
            PresetItems = new ObservableCollection<PresetItemViewModel>();
            // Any invocation of the shared SetPreset command ends up in SelectPresetByIndex.
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().PresetsCommands.SetPreset.ActionExecute = SelectPresetByIndex;

            _model.PresetsUpdated += OnPresetsUpdated;
            _model.PreviewUpdated += OnPreviewUpdated;
            _model.ActivePreset += OnPresetSelect;
            _model.DeletePreset += OnDeletePreset;

            _model.GroupPresetChanged += OnGroupPresetChanged;
            _model.AmountChanged += OnModelAmountChanged;
            _groupPresetsViewModel = new GroupPresetsViewModel(_model);
            _groupPresetsViewModel.SelectedGroupChanged = SelectedGroupChanged;

            _groupPresetsViewModel.DeleteGroup = DeletePresetsPack;
            // _selectedIndex starts at 0, so this assignment does raise a change and starts the
            // view with nothing selected.
            SelectedIndex = -1;
        }

        private void SelectPresetByIndex(int index)
        {
            // Out-of-range indexes are ignored: with 5 items, index 5 or -1 changes nothing.
            if (index < 0 || index > PresetItems.Count - 1)
                return;

            // Choosing the selected index again clears the selection: 2 followed by 2 ends at -1.
            if (SelectedIndex != index)
            {
                SelectedIndex = index;
            }
            else
            {
                SelectedIndex = -1;
            }
        }

        private void OnGroupPresetChanged(IEnumerable<GroupPreset> groups)
        {
            if(groups !=null)
                _groupPresetsViewModel.SetGroupsPreset(groups);
        }

        private void OnPreviewUpdated(object sender, PresetEventArgs e)
        {
            // A model already in the list, by Equals, is ignored, so repeated preview events add
            // no duplicates.
            if (PresetItems.FirstOrDefault(i=> i.Model.Equals(e.Model)) == null)
            {
                if (e.Model.Position >=0)
                {
                    // ObservableCollection.Insert throws if Position is greater than the current
                    // count.
                    PresetItems.Insert(e.Model.Position,new PresetItemViewModel(e.Model));
                }
                else
                    PresetItems.Add(new PresetItemViewModel(e.Model));

                _model.UpdatePreviewPreset(e.Model);

                UpdateListName();
            }
        }

        private void OnPresetsUpdated(object sender, PresetsEventArgs e)
        {
            // A new list selects its group in the UI, replaces all items and requests their
            // previews; any other update only refreshes the previews of the items already shown.
            if (e.Type == PresetsEventArgs.TypeUpdate.New)
            {
                _groupPresetsViewModel.SelecteGroupInUI(e.IdGroup);
                UpdatePresetItems(e.Presets);
                RequestToUpdatePreview(e.Presets);
                return;
            }

            // ToList takes a snapshot, so the model receives a list that is independent of later
            // collection changes.
            var p = PresetItems.Select(i => i.Model).ToList();
            RequestToUpdatePreview(p);
        }

        private void OnPresetSelect(object sender, PresetEventArgs e)
        {
            if (PresetItems == null)
                return;

            // A null model clears the selection; a model not in the list leaves the selection as
            // it is.
            if (e.Model == null)
            {
                SelectedIndex = -1;
                return;
            }
            var item = PresetItems.FirstOrDefault(i => i.Model.Equals(e.Model));

            if (item == null)
                return;

            SelectedIndex = PresetItems.IndexOf(item);
        }

        private void OnDeletePreset(object sender, PresetEventArgs e)
        {
            if (PresetItems == null)
                return;
            if (e.Model == null)
                return;

            // The selection is cleared before the lookup, even when the model turns out not to be
            // in the list.
            SelectedIndex = -1;

            var item = PresetItems.FirstOrDefault(i => i.Model.Equals(e.Model));

            if (item == null)
                return;
            PresetItems.Remove(item);
            UpdateListName();
        }

        private void OnModelAmountChanged(object sender, AmountPresetEventAgrs e)
        {
            // Only the selected item follows amount changes; e.g. 0.4 becomes 40.
            if (_selectedItem == null || !_selectedItem.Model.Equals(e.Model))
                return;

            _selectedItem.AmountChanged((int) Math.Round(e.Amount*100));
        }

        private void RequestToUpdatePreview(IEnumerable<PresetItemModel> list)
        {
            _model.UpdatePreviewPreset(list);
        }

        private void SelectedGroupChanged(int idGroup)
        {
            // The model is asked for the new group's presets, and the empty message is recomputed
            // at once from the items shown now.
            _model.SelectedGroupPresets(idGroup);
            UpdateListName();
        }

        private void UpdatePresetItems(IEnumerable<PresetItemModel> list)
        {
            PresetItems.Clear();
            foreach (var item in list)
            {
                PresetItems.Add(new PresetItemViewModel(item));
            }

            UpdateListName();
        }

        private void UpdateListName()
        {
            if (PresetItems.Count >0)
            {
                EmptyListName = string.Empty;
                return;
            }

            // Only group 2 (user presets) and group 3 (favorites) get a message when empty; any
            // other group shows an empty string.
            switch (GroupPresetsViewModel.SelectedGroup.IdGroup)
            {
                case 2:
                    EmptyListName = Localizer.Helpers.TranslatorExtension.Translate("You have no custom user presets");
                    break;
                case 3:
                    EmptyListName = Localizer.Helpers.TranslatorExtension.Translate("You have no favorite presets");
                    break;
                default:
                    EmptyListName = string.Empty;
                    break;
            }
        }

        private void DeletePresetsPack(GroupPreset group)
        {
            _model.DeleteCustomPresetsGroup(group);
        }

        private void OverlayPresetCommandExecute()
        {
            this._model.OverlayPreset();
        }
    }


}
