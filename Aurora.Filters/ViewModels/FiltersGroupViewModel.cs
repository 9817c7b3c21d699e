/*
 * Keeps the filter panel's list of filter view models in step with the current layer's filter
 * group. The FiltersGroupModel created at construction holds callbacks into this class. A group
 * change for the current layer rebuilds the list, while filter, effect and mask updates are routed
 * by filter ID to the matching view model, which then redraws. The same handlers back a popup menu
 * for reset, collapse, expand, saving a preset and saving a workspace, and one checkable entry is
 * appended for each stored workspace. The filters and presets services are read from the current
 * document only when a group change is accepted, so commands that use them rely on one having
 * arrived first.
 */
using Aurora.Core.Documents;
using Aurora.Filters.Models;
using Aurora.Filters.Models.Factories;
using Common.Filters.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.Enums;
using Prism.Commands;
using System.Windows;
using System.Windows.Media.Imaging;
using Common.Core.Services;
using Common.Filters.Helpers;
using Aurora.Filters.Models.Filters;
using LayerModel = Aurora.Layers.Models.LayerModel;
using LayoutSelectionModel = Aurora.Layers.Models.LayoutSelectionModel;
using HSL = Aurora.Filters.Models.Filters.HSL;
using FiltersEnum = Common.Infrastructure.Enums.Filters;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using Common.Filters.Interfaces;
using Common.Core.Containers;

namespace Aurora.Filters.ViewModels
{
    public class FiltersGroupViewModel : ObservableItem
    {
        /// <summary>
        /// Its LayoutSelectionActiveChanged event is what updates IsLayoutSelectionActive and the
        /// model's IsFilterSelectionEnabled.
        /// </summary>
        private LayoutSelectionModel _layoutSelection;
        private bool _isLayoutSelectionActive;
        private CreateNewUserPresetViewModel _newPresetViewModel;
        private DelegateCommand<ItemsReorderCommandParameters> _moveFilterCommand = null;
        private DelegateCommand _resetAllFiltersCommand;
        private DelegateCommand _createNewPresetCommand;
        private DelegateCommand _collapseAllFiltersCommand;
        private DelegateCommand _expandAllFiltersCommand;
        private DelegateCommand _saveWorkspaceCommand;
        /// <summary>
        /// Holds the workspace entries that the last menu update appended to PopupMenuFilter, so
        /// the next update can remove exactly those.
        /// </summary>
        private List<CommonMenuItem> _workspaceMenuItems = new List<CommonMenuItem>();
        private FiltersGroupModel _filtersGroupModel;
        /// <summary>
        /// Set together with _presetsService from the current document on each accepted group
        /// change, and null before the first one.
        /// </summary>
        private FiltersService _filterService;
        private PresetsService _presetsService;
        private ObservableCollection<BaseFilterViewModel> _filters;
        private ExtraFiltersViewModel _extraFiltersViewModel;
        private ObservableCollection<CommonMenuItem> _popupMenuFilter;
        /// <summary>
        /// Cached HSL filter view model. It is looked up again before each use because Filters is
        /// replaced as a whole on every reinit.
        /// </summary>
        private BaseFilterViewModel _hslFilter;

        public bool IsLayoutSelectionActive
        {
            get { return _isLayoutSelectionActive; }
            set
            {
                _isLayoutSelectionActive = value;
                RaisePropertyChanged(() => IsLayoutSelectionActive);
            }
        }

        public ObservableCollection<CommonMenuItem> PopupMenuFilter
        {
            get { return _popupMenuFilter; }
            set
            {
                _popupMenuFilter = value;
                RaisePropertyChanged(() => PopupMenuFilter);
            }
        }

        public DelegateCommand<ItemsReorderCommandParameters> MoveFilterCommand
        {
            get
            {
                return _moveFilterCommand ?? (_moveFilterCommand = new DelegateCommand<ItemsReorderCommandParameters>((param) =>
                {
                    MoveFilterCommandExecute(param);
                }));
            }
        }

        public DelegateCommand ResetAllFiltersCommand
        {
            get
            {
                return _resetAllFiltersCommand ?? (_resetAllFiltersCommand = new DelegateCommand(ResetAllFiltersCommandExecute));
            }
        }

        public ExtraFiltersViewModel ExtraFiltersViewModel
        {
            get => _extraFiltersViewModel;
            set
            {
                if (value != _extraFiltersViewModel)
                {
                    _extraFiltersViewModel = value;
                    RaisePropertyChanged(() => ExtraFiltersViewModel);
                }
            }
        }

        public ObservableCollection<BaseFilterViewModel> Filters
        {
            get
            {
                return _filters;
            }
            // Raises the change notification even when the same collection is assigned again.
            set
            {
                if (value != _filters)
                {
                    _filters = value;
                }
                RaisePropertyChanged(() => Filters);
            }
        }

        public DelegateCommand ShowCreateNewPresetWindowCommand
        {
            get { return _createNewPresetCommand ?? (_createNewPresetCommand = new DelegateCommand(CreateNewPresetCommandExecute)); }
        }

        public DelegateCommand CollapseAllFiltersCommand
        {
            get { return _collapseAllFiltersCommand ??
                         (_collapseAllFiltersCommand = new DelegateCommand(CollapseAllCommandExecute)); }
        }

        public DelegateCommand ExpandAllFiltersCommand
        {
            get { return _expandAllFiltersCommand ??
                         (_expandAllFiltersCommand = new DelegateCommand(ExpandAllCommandExecute)); }
        }

        public DelegateCommand SaveWorkspaceCommand
        {
            get { return _saveWorkspaceCommand ?? (_saveWorkspaceCommand = new DelegateCommand(SaveWorkspaceCommandExecute)); }
        }

        public FiltersGroupViewModel()
        {
            Init();
        }

        /// <summary>
        /// Builds the menu first, then the model whose callbacks route document notifications into
        /// this class. IsFilterSelectionEnabled starts from IsLayoutSelectionActive, which is still
        /// false here, and OnLayoutSelectionActiveChanged keeps it in sync afterwards.
        /// </summary>
        private void Init()
        {
            InitFilterMenu();

            _filtersGroupModel = new FiltersGroupModel
            {
                FiltersGroupChanged = OnFiltersGroupChanged,
                FilterUpdated = OnFilterUpdated,
                EffectUpdated = OnEffectUpdated,
                FilterMaskChanged = OnFilterMaskChanged,
                ReinitFiltersGroup = OnReinitFiltersGroup,
                IsFilterSelectionEnabled = IsLayoutSelectionActive,
                CreateNewPreset = CreateNewPresetCommandExecute,
                CollapseAll = OnCollapseAll,
                ExpandAll = OnExpandAll,
                ResetAll = ResetAllFiltersCommandExecute,
                HSLSetHueVisible = OnHSLSetHueVisible,
                HSLSetSaturationVisible = OnHSLSetSaturationVisible,
                HSLSetLuminanceVisible = OnHSLSetLuminanceVisible,
            };


            _layoutSelection = new LayoutSelectionModel();
            _layoutSelection.LayoutSelectionActiveChanged += OnLayoutSelectionActiveChanged;

            _newPresetViewModel = new CreateNewUserPresetViewModel();

            // The extra-filters view model is given the same model, so it works against the same
            // callbacks.
            ExtraFiltersViewModel = new ExtraFiltersViewModel(_filtersGroupModel);
        }



        /// <summary>
        /// Reading each command property here creates its DelegateCommand on first use, so the menu
        /// entries and the public properties share one command instance.
        /// </summary>
        private void InitFilterMenu()
        {
            PopupMenuFilter = new ObservableCollection<CommonMenuItem>();

            PopupMenuFilter.Add(new CommonMenuItem("Reset All".Translate(), ResetAllFiltersCommand));
            PopupMenuFilter.Add(new CommonMenuItem("", MenuItemTypeEnum.Separator));
            PopupMenuFilter.Add(new CommonMenuItem("Collapse All".Translate(), CollapseAllFiltersCommand));
            PopupMenuFilter.Add(new CommonMenuItem("Expand All".Translate(), ExpandAllFiltersCommand));
            PopupMenuFilter.Add(new CommonMenuItem("", MenuItemTypeEnum.Separator));
            PopupMenuFilter.Add(new CommonMenuItem("Save Filters Preset".Translate(), ShowCreateNewPresetWindowCommand));
            PopupMenuFilter.Add(new CommonMenuItem("", MenuItemTypeEnum.Separator));
            PopupMenuFilter.Add(new CommonMenuItem("Save Workspace".Translate(), SaveWorkspaceCommand));
        }

        /// <summary>
        /// One entry per stored workspace after the menu's own entries; choosing one sets it on
        /// the current layer, and the layer's own workspace is checked.
        /// </summary>
        private void UpdateWorkspacesMenu(ILayer currentLayer)
        {
            // Removing only the previous workspace entries keeps repeated calls from piling up
            // duplicates and leaves the fixed entries from InitFilterMenu in place.
            _workspaceMenuItems.ForEach(item => PopupMenuFilter.Remove(item));
            // Each command captures its own workspace and applies that identifier to whichever
            // document is current when it is clicked. With no current document, clicking does
            // nothing.
            _workspaceMenuItems = AppStorages.WorkspacesList.Workspaces.Select(workspace => new CommonMenuItem(workspace.Name,
                new DelegateCommand(() => AuroraImageDocumentContainer.Instance.CurrentImageDocument?.WorkspacesService.SetWorkspace(workspace.Identifier)), MenuItemTypeEnum.CheckBox)
            {
                IsChecked = workspace.Identifier == currentLayer.WorkspaceIdentifier
            }).ToList();
            _workspaceMenuItems.ForEach(item => PopupMenuFilter.Add(item));
        }

        /// <summary>
        /// Saves the current layer's filters as a new workspace under the name asked for; cancel or
        /// an empty name save nothing.
        /// </summary>
        private void SaveWorkspaceCommandExecute()
        {
            var workspacesService = AuroraImageDocumentContainer.Instance.CurrentImageDocument?.WorkspacesService;
            if (workspacesService == null)
            {
                return;
            }

            string name = CreateNewUserPresetViewModel.AskName("Save Workspace".Translate());
            if (name != null)
            {
                workspacesService.SaveWorkspace(name);
            }
        }

        private void CreateNewPresetCommandExecute()
        {
            // _presetsService is whatever the last accepted group change set, and it may be null
            // before one arrives.
            _newPresetViewModel.ShowWindow(_presetsService, _filtersGroupModel);
        }

        /// <summary>
        /// Reorders a dragged filter against the filter it was dropped over. When the drop target
        /// is not a filter view model, the last filter is used instead. Example: with filters [A,
        /// B, C], dropping A on empty space reorders A against C, while dropping C there does
        /// nothing because C is both the item and the docking point.
        /// </summary>
        private void MoveFilterCommandExecute(ItemsReorderCommandParameters parameters)
        {
            if (parameters == null)
            {
                return;
            }

            var item = parameters.Item as BaseFilterViewModel;
            if (item == null)
            {
                return;
            }

            var dockingPoint = parameters.MovedOver as BaseFilterViewModel ?? Filters.Last();

            if (item == dockingPoint)
            {
                return;
            }

            // The reorder is made through the filters service using DTOs; the view list itself is
            // not changed here.
            _filterService.ReorderFilter(item.GetModel().GetDTO(), dockingPoint.GetModel().GetDTO());
        }

        private void OnFiltersGroupChanged(uint idLayer, IFiltersGroupDTO filtersGroup)
        {
            // Group changes for any layer other than the current one are ignored.
            ILayer currentLayer = AuroraImageDocumentContainer.Instance.CurrentImageDocument?.LayersManager.CurrentLayer;
            if (currentLayer == null)
            {
                return;
            }

            if (currentLayer.ID != idLayer)
            {
                return;
            }

            // Service references are re-read on every accepted change, so they follow the current
            // document.
            _filterService = AuroraImageDocumentContainer.Instance.CurrentImageDocument?.FiltersService;
            _presetsService = AuroraImageDocumentContainer.Instance.CurrentImageDocument?.PresetsService;

            OnReinitFiltersGroup(filtersGroup);
            UpdateFiltersMask(filtersGroup);
            // The menu is rebuilt for this layer so that its own workspace is the checked entry.
            UpdateWorkspacesMenu(currentLayer);
        }

        /// <summary>
        /// Replaces the whole list with new view models made by FactoryFilters, one for each DTO
        /// and in group order; the old view model objects are dropped. The extra filter is
        /// reinitialised from the same group.
        /// </summary>
        private void OnReinitFiltersGroup(IFiltersGroupDTO filtersGroup)
        {
            List<IFilterDTO> filterDtos = filtersGroup?.Filters.ToList();

            Filters = new ObservableCollection<BaseFilterViewModel>(
                filterDtos.Select((filter) => FactoryFilters.GetFilter(_filtersGroupModel,filter, AuroraImageDocumentContainer.Instance.CurrentImageDocument)).ToList());

            ExtraFiltersViewModel.OnReinitFiltersGroup(filtersGroup);
        }

        /// <summary>
        /// Updates existing view models in place instead of rebuilding them. Each DTO goes to the
        /// first view model with the same filter type, so two DTOs of one type both land on that
        /// view model, and a DTO whose type has no view model is dropped.
        /// </summary>
        private void SetModels(IFiltersGroupDTO filtersGroup)
        {
            if (Filters == null)
            {
                return;
            }

            foreach (IFilterDTO filter in filtersGroup.Filters)
            {
                BaseFilterViewModel filterViewModel = Filters.FirstOrDefault(x => x.GetModel().GetDTO().FilterType == filter.FilterType);
                filterViewModel?.GetModel().SetDTO(filter);
            }

            // The extra filter is refreshed from the group only when it currently holds a filter
            // view model.
            if (ExtraFiltersViewModel.GetFilterViewModel() != null)
            {
                ExtraFiltersViewModel.OnReinitFiltersGroup(filtersGroup);
                return;
            }
        }

        private void OnLayoutSelectionActiveChanged(bool isLayoutSelectionActive)
        {
            IsLayoutSelectionActive = isLayoutSelectionActive;

            if (_filtersGroupModel != null)
            {
                _filtersGroupModel.IsFilterSelectionEnabled = isLayoutSelectionActive;
            }
        }

        /// <summary>
        /// Swaps in the new DTO and redraws the filter. An ID that resolves to no view model is
        /// ignored.
        /// </summary>
        private void OnFilterUpdated(IFilterDTO filter)
        {
            BaseFilterViewModel filterViewModel = GetFilterViewModel(filter.ID);
            if (filterViewModel == null)
            {
                return;
            }
            filterViewModel.GetModel().SetDTO(filter);
            filterViewModel.UpdateFilter();
        }

        /// <summary>
        /// Only the effect whose ParamName and EffectName both match gets the new visual value. A
        /// null effect just redraws the filter.
        /// </summary>
        private void OnEffectUpdated(uint idLayer, uint idFilter, IEffectDTO effect)
        {
            if (_filtersGroupModel == null)
            {
                return;
            }

            BaseFilterViewModel filterViewModel = GetFilterViewModel(idFilter);
            if (filterViewModel == null)
            {
                return;
            }

            if (effect != null)
            {
                filterViewModel.GetModel().Effects.FirstOrDefault(x => x.ParamName == effect.ParamName && x.EffectName == effect.EffectName)
                    .SetVisualValue(effect.Value);
            }
            filterViewModel.UpdateFilter();
        }

        /// <summary>
        /// Searches in this order: the extra filter, then top-level filters by ID, then each
        /// top-level filter's sub-filters, in which case the parent is returned. Example: if filter
        /// 7 holds sub-filter 12, asking for 12 returns filter 7's view model. Returns null before
        /// the model exists or when nothing matches.
        /// </summary>
        private BaseFilterViewModel GetFilterViewModel(uint idFilter)
        {
            if (_filtersGroupModel == null)
            {
                return null;
            }

            var extraFiltersView = ExtraFiltersViewModel.GetFilterViewModel();
            if (extraFiltersView != null && extraFiltersView.GetModel().GetDTO().ID == idFilter)
            {
                return extraFiltersView;
            }

            foreach (BaseFilterViewModel filterView in Filters)
            {
                if (filterView.GetModel().GetDTO().ID == idFilter)
                {
                    return filterView;
                }

                if (filterView.GetModel().GetDTO().SubFilters
                    ?.FirstOrDefault(x => x.ID == idFilter) != null)
                {
                    return filterView;
                }

            }

            return null;
        }

        /// <summary>
        /// Only top-level filter IDs receive the image. Any other ID is tried as the brush filter
        /// of the dodge and burn filter.
        /// </summary>
        private void OnFilterMaskChanged(uint idFilter, BitmapSource image)
        {
            if (_filtersGroupModel == null)
            {
                return;
            }
            BaseFilterViewModel filterViewModel = Filters.FirstOrDefault(x => x.GetModel().GetDTO().ID == idFilter);

            if (filterViewModel != null)
            {
                filterViewModel.ImageMask = image;
                filterViewModel.UpdateFilter();
                return;
            }

            FilterDodgeBurnMaskChanged(idFilter, image);
        }

        /// <summary>
        /// The image is not stored here; a matching brush filter only makes the Burn-type filter
        /// redraw. Nothing happens when no filter has type Burn, when its model is not a DodgeBurn,
        /// or when its brush filter has a different ID.
        /// </summary>
        private void FilterDodgeBurnMaskChanged(uint idFilter, BitmapSource image)
        {
            BaseFilterViewModel bunFilterViewModel = Filters.FirstOrDefault(x => x.GetModel().GetDTO().FilterType == FiltersEnum.Burn);
            if (bunFilterViewModel == null)
            {
                return;
            }
            DodgeBurn burnFilterViewModel = bunFilterViewModel.GetModel() as DodgeBurn;
            if (burnFilterViewModel == null)
            {
                return;
            }
            if (burnFilterViewModel.GetBrushFilter()?.ID == idFilter)
            {
                bunFilterViewModel.UpdateFilter();
            }
        }

        private void UpdateFiltersMask(IFiltersGroupDTO filtersGroup)
        {
        }

        /// <summary>
        /// Hides the body of every filter currently in the list. The extra filter is not included,
        /// and OnExpandAll below does the same in reverse.
        /// </summary>
        private void OnCollapseAll()
        {
            _filters.ToList().ForEach(x => x.SetIsShowFilter(false));
        }

        private void OnExpandAll()
        {
            _filters.ToList().ForEach(x => x.SetIsShowFilter(true));
        }

        /// <summary>
        /// Does nothing without a current layer. Each filter model is batch-reset first, and then
        /// the group model resets all filters for the layer, passed by its name. Both the menu
        /// command and the model's ResetAll callback end up here.
        /// </summary>
        internal void ResetAllFiltersCommandExecute()
        {
            ILayer currentLayer = AuroraImageDocumentContainer.Instance.CurrentImageDocument?.LayersManager.CurrentLayer;

            if (currentLayer == null)
            {
                return;
            }

            foreach (BaseFilterViewModel filterViewModel in Filters)
            {
                filterViewModel.GetModel().BatchReset();
            }

            _filtersGroupModel.ResetAllFilters(currentLayer.Name);
        }

        private void CollapseAllCommandExecute()
        {
            OnCollapseAll();
        }

        private void ExpandAllCommandExecute()
        {
            OnExpandAll();
        }

        /// <summary>
        /// Picks the first filter of HSL type from the current list, or null when there is none.
        /// </summary>
        private void UpdateHslFilter()
        {
            _hslFilter = _filters.FirstOrDefault(f => f.GetModel().GetDTO().FilterType == FiltersEnum.HSL);
        }

        /// <summary>
        /// Each of the three HSL handlers re-finds the HSL filter before acting and does nothing
        /// when the list holds none.
        /// </summary>
        private void OnHSLSetHueVisible()
        {
            UpdateHslFilter();
            ((HSL)_hslFilter?.GetModel())?.SetHueVisible();
        }

        private void OnHSLSetSaturationVisible()
        {
            UpdateHslFilter();
            ((HSL)_hslFilter?.GetModel())?.SetSaturationVisible();
        }

        private void OnHSLSetLuminanceVisible()
        {
            UpdateHslFilter();
            ((HSL)_hslFilter?.GetModel())?.SetLuminanceVisible();
        }


    }
}
