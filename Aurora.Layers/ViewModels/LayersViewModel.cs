/*
 * Keeps a layers panel in step with a LayersModel by holding its layer stack as an observable list
 * of LayerViewModel items and building the menus for adding layers and acting on the current one.
 * Model events for added, removed and moved layers, and for opacity, blend mode, enabled and mask
 * changes, patch that list in place. A full update rebuilds it and reselects the previously
 * current layer by Id. Commands from the view send selection, reordering and opacity to the model
 * by layer Id. CurrentLayer and the tracked checked blend mode and image mapping items are the
 * shared state that the update methods keep consistent, and Init must build the menus before any
 * current layer is handled.
 */
namespace Aurora.Layers.ViewModels
{
    using System;
    using System.Linq;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Windows.Media.Imaging;
    using System.Windows.Controls;
    using Prism.Commands;

    using Common.MVVM.DataModels;
    using Common.MVVM.DataModels.Enums;
    using Common.MVVM;
    using Common.Localizer.Helpers;

    using CyraTo;
    using Common.Infrastructure.Logics;
    using Common.Infrastructure.Enums;
    using Common.Infrastructure.Events;
    using Common.Infrastructure.Mediators;
    using Common.Core.Interfaces;
    using Common.Plugin;
    using static System.Environment;

    using Layers.Commands;
    using Layers.Helpers;
    using Layers.Models;
    using Layers.DataModels;

    internal partial class LayersViewModel : ObservableItem
    {
        #region Fields
        /// <summary>
        /// The image mapping child that is currently checked, kept so UpdateSelectionImageMapping
        /// can uncheck it before checking the item that matches the current layer.
        /// </summary>
        private CommonMenuItem _imageMappingMenuItemSelected;

        private LayersModel _layersModel;

        private ObservableCollection<AuroraPopupMenuItem> _popupMenuAddLayer;

        private LayoutSelectionModel _layoutSelection;
        private bool _isLayoutSelectionActive = false;

        private bool _isBrushMode = false;
        /// <summary>
        /// Layers in display order: UpdateLayers puts the model's last layer first and the
        /// background, the model's first layer, last, so index Count - 1 is the bottom of the
        /// stack.
        /// </summary>
        private ObservableCollection<LayerViewModel> _layers;

        private LayerViewModel _currentLayer = null;

        private CommonMenuItem[] _blendModeList;
        private DelegateCommand<object> _setBlendModeCommand = null;
        private BlendModeEnum _blendModeSelected = BlendModeEnum.Normal;
        private bool _isShowBlendMode = false;

        private ObservableCollection<CommonMenuItem> _popupMenuLayerSettings;
        private CommonMenuItem _showHideLayerMenuItem;

        /// <summary>
        /// The blend mode child that is currently checked, kept so UpdateSelectionBlendMode can
        /// uncheck it before checking the new match.
        /// </summary>
        private CommonMenuItem _blendModeMenuItemSelected = null;
        private CommonMenuItem _blendModeMenuItem;

        private CommonMenuItem[] _imageMappingMenuItems = null;

        private CommonMenuItem _showHideMaskMenuItem;
        /// <summary>
        /// Starts true, so the mask menu item first offers Hide Mask; ShowMaskCommandExecute and
        /// HideMaskCommandExecute flip it.
        /// </summary>
        private bool _isMaskShowed = true;

        private LayersMenuCommands _layersMenuCommands = null;

        private ICommonCommandMediatorContainer _mediatorContainer = null;

        #endregion

        #region Propertis

        public LayersViewModel Instance
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Label for the mask toggle, read again after each toggle because it depends on
        /// _isMaskShowed.
        /// </summary>
        private string ShowHideMaskCommandName
        {
            get
            {
                return _isMaskShowed ? TranslatorExtension.Translate("Hide Mask") : TranslatorExtension.Translate("Show Mask");
            }
        }

        /// <summary>
        /// Read only when the show/hide item is created; with no current layer it yields the Show
        /// Layer label, and later labels come from UpdateShowHideLayerCommandName.
        /// </summary>
        private string ShowHideLayerCommandName
        {
            get
            {
                return CurrentLayer?.LayerEnabled == LayerEnabledEnum.Enabled
                    ? TranslatorExtension.Translate("Hide Layer")
                    : TranslatorExtension.Translate("Show Layer");
            }
        }

        /// <summary>
        /// Children of the blend mode menu item; every non-null ItemData in it is cast to
        /// MenuItemBlendModeCommandParameters, so each child must carry that type or null.
        /// </summary>
        public CommonMenuItem[] BlendModeList
        {
            get
            {
                return _blendModeList;
            }
            set
            {
                if (_blendModeList == value) return;
                _blendModeList = value;
                RaisePropertyChanged("BlendModeList");
            }
        }

        public bool IsShowBlendMode
        {
            get
            {
                return _isShowBlendMode;
            }
            set
            {
                if (_isShowBlendMode == value) return;
                _isShowBlendMode = value;
                RaisePropertyChanged("IsShowBlendMode");
            }
        }

        public BlendModeEnum BlendModeSelected
        {
            get
            {
                return _blendModeSelected;
            }
            set
            {
                if (_blendModeSelected == value) return;
                _blendModeSelected = value;
                RaisePropertyChanged("BlendModeSelected");
            }
        }

        public ObservableCollection<AuroraPopupMenuItem> PopupMenuAddLayer
        {
            get
            {
                return _popupMenuAddLayer;
            }
            set
            {
                // No equality check, so every assignment raises a change notification, even with
                // the same collection; InitPopupMenuAddLayer sets the field directly and raises
                // none.
                _popupMenuAddLayer = value;
                RaisePropertyChanged("PopupMenuAddLayer");
            }
        }


        public LayerViewModel CurrentLayer
        {
            get
            {
                return _currentLayer;
            }
            set
            {
                if (_currentLayer == value) return;
                _currentLayer = value;
                RaisePropertyChanged("CurrentLayer");
            }
        }

        public bool IsLayoutSelectionActive
        {
            get
            {
                return _isLayoutSelectionActive;
            }
            set
            {
                if (_isLayoutSelectionActive == value) return;
                _isLayoutSelectionActive = value;
                RaisePropertyChanged("IsLayoutSelectionActive");
            }
        }

        public bool IsBrushMode
        {
            get
            {
                return _isBrushMode;
            }
            set
            {
                if (_isBrushMode == value) return;
                _isBrushMode = value;
                RaisePropertyChanged("IsBrushMode");
            }
        }


        /// <summary>
        /// Read from the permission each time it is queried; in this class the change notification
        /// for it is raised only at the end of Init.
        /// </summary>
        public bool IsLayersVisible
        {
            get
            {
                return ApplicationHelper.Instance.IsEnabled(PermissionEnum.Layers);
            }
        }

        public ObservableCollection<CommonMenuItem> PopupMenuLayerSettings
        {
            get
            {
                return _popupMenuLayerSettings;
            }
            set
            {
                _popupMenuLayerSettings = value;
                RaisePropertyChanged("PopupMenuLayerSettings");
            }
        }

        private ObservableCollection<CommonMenuItem> _layersMainContextMenu;
        public ObservableCollection<CommonMenuItem> LayersMainContextMenu
        {
            get
            {
                return _layersMainContextMenu;
            }
            set
            {
                _layersMainContextMenu = value;
                RaisePropertyChanged("LayersMainContextMenu");
            }
        }

        /// <summary>
        /// Replaced wholesale by UpdateLayers; the add, remove and move handlers change the
        /// collection itself, which raises collection events rather than this property's change.
        /// </summary>
        public ObservableCollection<LayerViewModel> Layers
        {
            get
            {
                return _layers;
            }
            set
            {
                _layers = value;
                RaisePropertyChanged("Layers");
            }
        }
        private CommonMenuItem _deleteMenuItem;
        private CommonMenuItem _duplicateLayerMenuItem;
        private CommonMenuItem _renameLayerMenuItem;
        private CommonMenuItem _imageMappingMenuItem;
        private CommonMenuItem _maskMenuItem;
        /// <summary>
        /// Returns the command for the opposite of the current mask state: while the mask is shown
        /// it is the hide command. The mask item is given this command again after each toggle, so
        /// one item alternates between both.
        /// </summary>
        private DelegateCommand ShowHideMaskCommand
        {
            get
            {
                return !_isMaskShowed ? ShowMaskCommand : HideMaskCommand;
            }
        }
        #endregion

        #region DelegateCommand

        private DelegateCommand<object> _addLayerCommand = null;
        private DelegateCommand<object> _addImageLayerCommand = null;
        private DelegateCommand _opacityChangedCommand = null;
        private DelegateCommand _previewOpacityChangedCommand = null;
        private DelegateCommand<ItemsReorderCommandParameters> _moveLayerCommand = null;
        private DelegateCommand _selectLayerCommand = null;
        private DelegateCommand<object> _changeSelectCommand = null;
        private DelegateCommand _showMaskCommand = null;
        private DelegateCommand _hideMaskCommand = null;
        private DelegateCommand ShowMaskCommand => _showMaskCommand ?? (_showMaskCommand = new DelegateCommand(ShowMaskCommandExecute));
        private DelegateCommand HideMaskCommand => _hideMaskCommand ?? (_hideMaskCommand = new DelegateCommand(HideMaskCommandExecute));


        public DelegateCommand<object> ChangeSelectCommand
        {
            get
            {
                // The parameter is cast with as, so anything that is not a LayerViewModel arrives
                // as null and SelectLayer ignores it.
                return _changeSelectCommand ?? (_changeSelectCommand = new DelegateCommand<object>(param =>
                {
                    ChangeSelectCommandExecute(param as LayerViewModel);
                }));
            }
        }


        public DelegateCommand OpacityChangedCommand
        {
            get
            {
                return _opacityChangedCommand ?? (_opacityChangedCommand = new DelegateCommand(OpacityChangedCommandExecute));
            }
        }

        public DelegateCommand PreviewOpacityChangedCommand
        {
            get
            {
                return _previewOpacityChangedCommand ?? (_previewOpacityChangedCommand = new DelegateCommand(PreviewOpacityChangedCommandExecute));
            }
        }

        public DelegateCommand SelectLayerCommand
        {
            get
            {
                return _selectLayerCommand ?? (_selectLayerCommand = new DelegateCommand(SelectLayerCommandExecute));
            }
        }

        public DelegateCommand<ItemsReorderCommandParameters> MoveLayerCommand
        {
            get
            {
                return _moveLayerCommand ?? (_moveLayerCommand = new DelegateCommand<ItemsReorderCommandParameters>(MoveLayerCommandExecute));
            }
        }

        public DelegateCommand<object> SetBlendModeCommand
        {
            get
            {
                return _setBlendModeCommand ?? (_setBlendModeCommand = new DelegateCommand<object>(SetBlendModeCommandExecute));
            }
        }
        #endregion

        public LayersViewModel()
        {
            Init();
        }

        private void Init()
        {
            // Mode changes published on the shared event aggregator are applied to whichever layer
            // is current when they arrive.
            EventContainer.EventInstance.EventAggregator.GetEvent<ImageMappingModeChanged>().Subscribe((mode) => OnImageMappingModeChanged(mode));

            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            _layersModel = new LayersModel();

            // The handlers for removal, movement, opacity, blend mode, enabled state and mask look
            // up the layer view model by Id in _layers and ignore Ids they cannot find.
            _layersModel.LayersUpdated += OnLayersUpdated;
            _layersModel.CurrentLayerChanged += OnCurrentLayerChanged;
            _layersModel.LayerAdded += OnLayerAdded;
            _layersModel.LayerRemoved += OnLayerRemoved;
            _layersModel.LayerMoved += OnLayerMoved;
            _layersModel.LayerOpacityChanged += OnLayerOpacityChanged;
            _layersModel.LayerBlendModeChanged += OnBlendModeChanged;
            _layersModel.LayerEnabledChanged += OnLayerEnabledChanged;
            _layersModel.LayerMaskChanged += OnLayerMaskChanged;
            _layersModel.IsBrushModeChanged += OnIsBrushModeChanged;
            _layersModel.CreateLuminosityMask += OnCreateLiminosityMask;

            // Must be set before the menus below are built, because the add-layer menus take their
            // commands from it.
            _layersMenuCommands = LayersMenuHelper.LayerMenuCommands;

            _layoutSelection = new LayoutSelectionModel();
            _layoutSelection.LayoutSelectionActiveChanged += OnLayoutSelectionActiveChanged;

            // UpdateLayers runs before the settings menu exists; at construction CurrentLayer is
            // still null, so it does not call SelectLayer and no menu item is touched.
            InitPopupMenuAddLayer();
            UpdateLayers();
            InitPopupMenuLayerSettings();

            // Built last because the Current Layer submenu copies PopupMenuLayerSettings as it
            // stands at this point.
            InitLayersMainContextMenu();

            RaisePropertyChanged(() => IsLayersVisible);
        }

        private void InitLayersMainContextMenu()
        {
            LayersMainContextMenu = new ObservableCollection<CommonMenuItem>();
            LayersMainContextMenu.Add(LayersMenuHelper.CreateSimpleMenuItem(
                    TranslatorExtension.Translate("Add New Adjustment Layer")
                    , _layersMenuCommands.AddAdjustmentLayerCommand
                    , MenuItemTypeEnum.Normal
                    , this));

            LayersMainContextMenu.Add(LayersMenuHelper.CreateSimpleMenuItem(
                    TranslatorExtension.Translate("Add New Image Layer")
                    , _layersMenuCommands.AddImageLayerCommand
                    , MenuItemTypeEnum.Normal
                    , this));

            LayersMainContextMenu.Add(LayersMenuHelper.CreateSeparator());

            CommonMenuItem currentLayerItem = LayersMenuHelper.CreateSimpleMenuItem(TranslatorExtension.Translate("Current Layer"),
                null, MenuItemTypeEnum.Normal, this);

            // ToArray takes a snapshot: the submenu shares the same item objects, so renames and
            // type changes show in both, but items added to PopupMenuLayerSettings afterwards do
            // not appear here.
            currentLayerItem.Children = PopupMenuLayerSettings.ToArray();
            LayersMainContextMenu.Add(currentLayerItem);
        }

        /// <summary>
        /// Dereferences CurrentLayer and the menu item fields without checks, so it may run only
        /// after the settings menu is built and a current layer is found, as in
        /// OnCurrentLayerChanged. A locked layer gets Lite for show/hide, delete and rename, and
        /// the blend mode entry follows IsShowBlendMode, so UpdateCurrentLayerElements must run
        /// first.
        /// </summary>
        private void UpdateMenuItemsType()
        {
            _showHideLayerMenuItem.MenuItemType = CurrentLayer.IsLocked ? MenuItemTypeEnum.Lite : MenuItemTypeEnum.Normal;
            _deleteMenuItem.MenuItemType = CurrentLayer.IsLocked ? MenuItemTypeEnum.Lite : MenuItemTypeEnum.Normal;
            _renameLayerMenuItem.MenuItemType = CurrentLayer.IsLocked ? MenuItemTypeEnum.Lite : MenuItemTypeEnum.Normal;

            _blendModeMenuItem.MenuItemType = IsShowBlendMode ? MenuItemTypeEnum.Normal : MenuItemTypeEnum.Lite;

            // Image mapping is Normal only for a layer whose type is Background.
            _imageMappingMenuItem.MenuItemType = CurrentLayer.LayerType == LayerTypeEnum.Background
                ? MenuItemTypeEnum.Normal
                : MenuItemTypeEnum.Lite;
        }

        /// <summary>
        /// Each call below stores its item in a field that UpdateMenuItemsType and the update
        /// methods change later, so this must finish before a current layer is handled.
        /// </summary>
        private void InitPopupMenuLayerSettings()
        {
            PopupMenuLayerSettings = new ObservableCollection<CommonMenuItem>();

            InitShowHideLayerMenutem();

            PopupMenuLayerSettings.Add(LayersMenuHelper.CreateSeparator());

            InitDeleteLayerMenuItem();
            InitRenameLayerMenuItem();

            PopupMenuLayerSettings.Add(LayersMenuHelper.CreateSeparator());

            InitBlendModeMenuItems();

            PopupMenuLayerSettings.Add(LayersMenuHelper.CreateSeparator());
            InitImageMappingMenuItems();
            PopupMenuLayerSettings.Add(LayersMenuHelper.CreateSeparator());

            InitMaskMenuItems();
        }

        private void InitMaskMenuItems()
        {
            // Created with the label and command for the present mask state; the toggle handlers
            // replace both afterwards.
            _showHideMaskMenuItem = LayersMenuHelper.CreateSimpleMenuItem(ShowHideMaskCommandName,
                ShowHideMaskCommand, MenuItemTypeEnum.Normal, null);

            _maskMenuItem = LayersMenuHelper.CreateMaskMenuItem(this,
                new CommonMenuItem[] { _showHideMaskMenuItem });

            PopupMenuLayerSettings.Add(_maskMenuItem);
        }

        private void InitBlendModeMenuItems()
        {
            _blendModeMenuItem = LayersMenuHelper.CreateBlendModeMenuItem(MenuItemTypeEnum.Normal, this);
            // BlendModeList has to be set before the two updates below, which search it; with no
            // current layer both return at once.
            BlendModeList = _blendModeMenuItem.Children;
            UpdateCurrentLayerElements();
            UpdateSelectionBlendMode();
            PopupMenuLayerSettings.Add(_blendModeMenuItem);
        }

        private void InitRenameLayerMenuItem()
        {
            _renameLayerMenuItem = LayersMenuHelper.CreateSimpleMenuItem(TranslatorExtension.Translate("Rename Layer")
                , LayersMenuStaticCommands.RenameLayerCommand, MenuItemTypeEnum.Normal, this);

            PopupMenuLayerSettings.Add(_renameLayerMenuItem);
        }

        private void InitDuplicateLayerMenuItem()
        {
            _duplicateLayerMenuItem = LayersMenuHelper.CreateSimpleMenuItem(TranslatorExtension.Translate("Duplicate Layer")
                , _layersMenuCommands.DuplicateLayerCommand, MenuItemTypeEnum.Normal, this);

            PopupMenuLayerSettings.Add(_duplicateLayerMenuItem);
        }

        private void InitDeleteLayerMenuItem()
        {
            _deleteMenuItem = LayersMenuHelper.CreateSimpleMenuItem(TranslatorExtension.Translate("Delete Layer")
                , LayersMenuStaticCommands.DeleteLayerCommand, MenuItemTypeEnum.Normal, this);

            PopupMenuLayerSettings.Add(_deleteMenuItem);
        }

        private void InitShowHideLayerMenutem()
        {
            _showHideLayerMenuItem = LayersMenuHelper.CreateSimpleMenuItem(ShowHideLayerCommandName
                , LayersMenuStaticCommands.ChangeLayerEnabledCommand, MenuItemTypeEnum.Normal, this);

            PopupMenuLayerSettings.Add(_showHideLayerMenuItem);
        }

        private void InitImageMappingMenuItems()
        {
            // At construction CurrentLayer is null, so the item starts as Lite until
            // UpdateMenuItemsType retypes it.
            var menuItemType = CurrentLayer?.LayerType == LayerTypeEnum.Background ?
                MenuItemTypeEnum.Normal : MenuItemTypeEnum.Lite;

            _imageMappingMenuItem = LayersMenuHelper.CreateImageMappingMenuItem(this);

            // Kept so UpdateSelectionImageMapping, called next, can search the children.
            _imageMappingMenuItems = _imageMappingMenuItem.Children;
            _imageMappingMenuItem.MenuItemType = menuItemType;

            PopupMenuLayerSettings.Add(_imageMappingMenuItem);

            UpdateSelectionImageMapping();
        }

        private void UpdateSelectionImageMapping()
        {
            // The previous match is unchecked first, so the check moves instead of being added to;
            // if nothing matches below, no tracked child stays checked.
            if (_imageMappingMenuItemSelected != null) _imageMappingMenuItemSelected.IsChecked = false;

            // Children with null ItemData are skipped; every other child is cast to
            // MenuItemImageMappingCommandParameter, and the first whose Mode equals the current
            // layer's ImageMapping is taken.
            _imageMappingMenuItemSelected = _imageMappingMenuItems
                .FirstOrDefault(x => x.ItemData != null &&
                        (((MenuItemImageMappingCommandParameter)x.ItemData).Mode ==
                        CurrentLayer?.ImageMapping));

            if (_imageMappingMenuItemSelected != null) _imageMappingMenuItemSelected.IsChecked = true;

            CurrentLayer?.UpdateSelectionImageMapping();
        }

        private void OnImageMappingModeChanged(ImageMappingModes mode)
        {
            if (CurrentLayer == null) return;
            CurrentLayer.ImageMapping = mode;
            UpdateSelectionImageMapping();
        }

        private void SetBlendModeCommandExecute(object mode)
        {
            // Only blend mode menu items are accepted, and the mode their ItemData carries must be
            // a defined BlendModeEnum value. Anything else is ignored rather than cast.
            if (!(mode is CommonMenuItem menuItem) || !(menuItem.ItemData is MenuItemBlendModeCommandParameters blendItemData)) return;
            if (!Enum.IsDefined(typeof(BlendModeEnum), blendItemData.BlendMode) ) return;
            CurrentLayer.SetBlendMode(blendItemData.BlendMode);
        }


        private void InitPopupMenuAddLayer()
        {
            _popupMenuAddLayer = new ObservableCollection<AuroraPopupMenuItem>()
            {
                new AuroraPopupMenuItem()
                {
                    // The three images of each entry point to the same resource, so the icon stays
                    // the same on hover and when selected.
                    Name = TranslatorExtension.Translate("Add New Adjustment Layer..."),
                    Command = _layersMenuCommands.AddAdjustmentLayerCommand,
                    WidthImage = 18,
                    HeightImage = 14,
                    Image = new BitmapImage(new Uri("pack://application:,,,/App;component/Aurora.Layers/Resources/adjustment_icon_selected@2x.png", UriKind.Absolute)),
                    ImageOver = new BitmapImage(new Uri("pack://application:,,,/App;component/Aurora.Layers/Resources/adjustment_icon_selected@2x.png", UriKind.Absolute)),
                    ImageSelected = new BitmapImage(new Uri("pack://application:,,,/App;component/Aurora.Layers/Resources/adjustment_icon_selected@2x.png", UriKind.Absolute))
                },
                new AuroraPopupMenuItem()
                {
                    Name = TranslatorExtension.Translate("Add New Image Layer..."),
                    Command = _layersMenuCommands.AddImageLayerCommand,
                    WidthImage = 19,
                    HeightImage = 14,
                    Image = new BitmapImage(new Uri("pack://application:,,,/App;component/Aurora.Layers/Resources/custom_texture_icon_selected@2x.png", UriKind.Absolute)),
                    ImageOver = new BitmapImage(new Uri("pack://application:,,,/App;component/Aurora.Layers/Resources/custom_texture_icon_selected@2x.png", UriKind.Absolute)),
                    ImageSelected = new BitmapImage(new Uri("pack://application:,,,/App;component/Aurora.Layers/Resources/custom_texture_icon_selected@2x.png", UriKind.Absolute))
                }
            };
        }

        /// <summary>
        /// The view holds opacity as a percentage and the model as a fraction, so 75 becomes 0.75;
        /// dividing by 100.0 keeps the result fractional even when Opacity is an integer.
        /// </summary>
        private void OpacityChangedCommandExecute()
        {
            if (CurrentLayer != null)
            {
                _layersModel.SetOpacity(CurrentLayer.Id, CurrentLayer.Opacity / 100.0);
            }
        }

        /// <summary>
        /// Same percentage-to-fraction conversion, sent through PreviewSetOpacity instead of
        /// SetOpacity.
        /// </summary>
        private void PreviewOpacityChangedCommandExecute()
        {
            if (CurrentLayer != null)
            {
                _layersModel.PreviewSetOpacity(CurrentLayer.Id, CurrentLayer.Opacity / 100.0);
            }
        }

        /// <summary>
        /// Re-sends the current layer's Id to the model without changing CurrentLayer or the menus.
        /// </summary>
        private void SelectLayerCommandExecute()
        {
            if (CurrentLayer != null)
            {
                _layersModel.SetCurrentLayer(CurrentLayer.Id);
            }
        }

        private void UpdateCurrentLayerElements()
        {
            if (CurrentLayer == null) return;

            // Same lookup as UpdateSelectionBlendMode; BlendModeSelected changes only when a
            // matching child exists, otherwise it keeps its previous value.
            var findItem = BlendModeList.FirstOrDefault(x => x.ItemData != null &&
               (((MenuItemBlendModeCommandParameters)x.ItemData).BlendMode == CurrentLayer.BlendMode));

            if (findItem != null)
            {
                BlendModeSelected = ((MenuItemBlendModeCommandParameters)findItem.ItemData).BlendMode;
            }

            // Blend mode is offered only for an unlocked layer that is not the bottom of the list.
            // With model layers [A, B, C], _layers is [C, B, A], so this is false for A, the
            // background. The comparison is by reference.
            IsShowBlendMode = _layers[_layers.Count - 1] != CurrentLayer && !CurrentLayer.IsLocked;
        }

        private void MoveLayerCommandExecute(ItemsReorderCommandParameters parameters)
        {
            // A null parameter set, a non-layer item or a locked layer ends the move here; past
            // this check parameters is known to be non-null.
            LayerViewModel movedLayer = parameters?.Item as LayerViewModel;
            if (movedLayer == null || movedLayer.IsLocked) return;

            // Without a target, the layer is moved over the last list item, the bottom of the
            // stack.
            LayerViewModel movedOverLayer = parameters.MovedOver as LayerViewModel ?? Layers.Last();
            if (movedLayer == movedOverLayer) return;
            if (movedOverLayer.IsLocked) return;

            // This method does not touch _layers; the list changes in OnLayerMoved when the model
            // reports the move.
            _layersModel.MoveLayer(movedLayer.Id, movedOverLayer.Id);
        }

        /// <summary>
        /// Selecting a different layer, or any layer while none is current, makes it current and
        /// refreshes the blend mode state. Selecting the same Id again calls SetCurrentLayout
        /// instead.
        /// </summary>
        private void SelectLayer(LayerViewModel layer)
        {
            if (layer == null) return;

            // The comparison is by Id, not by instance. After UpdateLayers rebuilds the list, the
            // old CurrentLayer object and its new copy share an Id, so the else branch runs and
            // takes the copy that is in the list.
            if (CurrentLayer?.Id != layer.Id)
            {
                CurrentLayer = layer;
                _layersModel.SetCurrentLayer(CurrentLayer.Id);
                // UpdateCurrentLayerElements sets BlendModeSelected and IsShowBlendMode, then
                // UpdateSelectionBlendMode moves the check mark; neither refreshes the menu item
                // types, which OnCurrentLayerChanged does.
                UpdateCurrentLayerElements();
                UpdateSelectionBlendMode();
            }
            else
            {
                CurrentLayer = layer;
                _layersModel.SetCurrentLayout(CurrentLayer.Id);
            }
        }

        private void ChangeSelectCommandExecute(LayerViewModel layer)
        {
            SelectLayer(layer);
        }


        private void OnLayersUpdated()
        {
            UpdateLayers();
        }

        private void OnCurrentLayerChanged(ILayer currentLayer)
        {

            // Reassigns only when the model reports a different Id; if the Id matches, the
            // existing object is kept and only the refresh steps below run. An Id not present in
            // _layers sets CurrentLayer to null.
            if (CurrentLayer == null || CurrentLayer.Id != currentLayer.ID)
            {
                CurrentLayer = _layers.FirstOrDefault(x => x.Id == currentLayer.ID);

                UpdateSelectionBlendMode();
            }

            // in case of deleting the last layer
            if (CurrentLayer == null)
            {
                return;
            }

            // Order matters: UpdateMenuItemsType reads IsShowBlendMode, which
            // UpdateCurrentLayerElements sets first.
            UpdateCurrentLayerElements();

            UpdateShowHideLayerCommandName();

            UpdateSelectionImageMapping();

            UpdateMenuItemsType();
        }

        private void UpdateShowHideLayerCommandName()
        {
            if (CurrentLayer == null) return;
            _showHideLayerMenuItem.Name = CurrentLayer.LayerEnabled == LayerEnabledEnum.Enabled ?
                TranslatorExtension.Translate("Hide Layer") : TranslatorExtension.Translate("Show Layer");
        }

        private void OnLayerAdded(ILayer layer, uint afterLayerId)
        {
            if (layer == null) return;

            LayerViewModel newLayerVM = new LayerViewModel(layer, _layersMenuCommands, false);

            // The new layer takes the index of the layer with afterLayerId, pushing that layer
            // down one place. Example: _layers [C, B, A] and the Id of B give index 1 and [C, N,
            // B, A]. An unknown Id puts the new layer at the top.
            var prevLayerVM = _layers.FirstOrDefault(x => x.Id == afterLayerId);
            if (prevLayerVM == null)
            {
                _layers.Insert(0, newLayerVM);
            }
            else
            {
                int prevLayerIndex = _layers.IndexOf(prevLayerVM);
                _layers.Insert(prevLayerIndex, newLayerVM);
            }

            // Raised after the count changes, so bound controls query DeleteLayerCommand's
            // CanExecute again.
            LayersMenuStaticCommands.DeleteLayerCommand.RaiseCanExecuteChanged();
        }

        private void OnLayerRemoved(uint removedLayerId)
        {
            LayerViewModel removedLayerVM = _layers.FirstOrDefault(x => x.Id == removedLayerId);

            if (removedLayerVM == null) return;

            // Only the list item is removed; CurrentLayer is not changed here.
            _layers.Remove(removedLayerVM);

            LayersMenuStaticCommands.DeleteLayerCommand.RaiseCanExecuteChanged();
        }

        private void OnLayerMaskChanged(uint layerId, BitmapSource image)
        {
            var layer = _layers.FirstOrDefault(x => x.Id == layerId);
            if (layer == null) return;

            layer.ImageMask = image;
        }

        private void OnLayerEnabledChanged(uint layerId, LayerEnabledEnum layerEnabled)
        {
            var layer = _layers.FirstOrDefault(x => x.Id == layerId);
            if (layer == null) return;

            layer.LayerEnabled = layerEnabled;

            // Only the current layer's show/hide label depends on this state, so other layers need
            // no menu update.
            if (layer == CurrentLayer) UpdateShowHideLayerCommandName();
        }

        private void OnLayerOpacityChanged(uint layerId, double opacity)
        {
            var layer = _layers.FirstOrDefault(x => x.Id == layerId);
            if (layer == null) return;

            // Converts the model's fraction back to a percentage; the int cast truncates toward
            // zero, so 0.755 becomes 75.
            layer.Opacity = (int)(opacity * 100);
        }

        private void OnBlendModeChanged(uint layerId, BlendModeEnum blendMode)
        {
            var layer = _layers.FirstOrDefault(x => x.Id == layerId);
            if (layer == null) return;

            layer.BlendMode = blendMode;

            // Menu state follows only the current layer; other layers just store their new mode.
            if (CurrentLayer?.Id == layer.Id)
            {
                CommonMenuItem blendModeMenuItem = null;

                foreach (CommonMenuItem item in BlendModeList)
                {
                    if (item.ItemData != null && ((MenuItemBlendModeCommandParameters)item.ItemData).BlendMode == CurrentLayer.BlendMode)
                    {
                        blendModeMenuItem = item;
                        break;
                    }
                }

                if (blendModeMenuItem != null)
                {
                    BlendModeSelected = ((MenuItemBlendModeCommandParameters)blendModeMenuItem?.ItemData).BlendMode;
                }

                UpdateSelectionBlendMode();
            }
        }

        private void UpdateSelectionBlendMode()
        {
            if (CurrentLayer == null) return;

            if (_blendModeMenuItemSelected != null) _blendModeMenuItemSelected.IsChecked = false;

            // Same rule as the image mapping lookup: null ItemData is skipped and every other
            // child must be a MenuItemBlendModeCommandParameters.
            _blendModeMenuItemSelected = BlendModeList
                .FirstOrDefault(x => x.ItemData != null &&
                        (((MenuItemBlendModeCommandParameters)x.ItemData).BlendMode ==
                        CurrentLayer.BlendMode));

            if (_blendModeMenuItemSelected != null) _blendModeMenuItemSelected.IsChecked = true;
        }

        private void OnLayerMoved(uint movedLayerId, uint movedOverLayerId)
        {
            var movedLayerVM = _layers.FirstOrDefault(x => x.Id == movedLayerId);
            if (movedLayerVM == null) return;

            var movedOverLayerVM = _layers.FirstOrDefault(x => x.Id == movedOverLayerId);
            if (movedOverLayerVM == null) return;

            // Both indexes are read before the move. ObservableCollection.Move removes the item at
            // the first index and inserts it at the second, so with [C, B, A], moving C over A
            // gives indexes 0 and 2 and the list [B, A, C].
            int movedLayerIndex = _layers.IndexOf(movedLayerVM);
            int movedOverLayerIndex = _layers.IndexOf(movedOverLayerVM);

            Layers.Move(movedLayerIndex, movedOverLayerIndex);
        }

        private void OnLayoutSelectionActiveChanged(bool isLayoutSelectionActive)
        {
            IsLayoutSelectionActive = isLayoutSelectionActive;
        }

        private void OnIsBrushModeChanged(bool isBrushMode)
        {
            IsBrushMode = isBrushMode;
        }


        /// <summary>
        /// Rebuilds the whole list from the model; the current layer's Id is saved first because
        /// CurrentLayer still points into the old list.
        /// </summary>
        private void UpdateLayers()
        {
            uint? currentSelectedLayerId = CurrentLayer?.Id;

            ObservableCollection<LayerViewModel> layersCollection = new ObservableCollection<LayerViewModel>();

            var layers = _layersModel.GetLayers();

            if (layers.Any())
            {
                // The model's first layer is treated as the background and is the only one created
                // with true as the third argument.
                LayerViewModel background = new LayerViewModel(layers.FirstOrDefault(), _layersMenuCommands, true);
                if (PluginManager.Instance.IsPluginMode)
                {
                    // In plugin mode the background takes its name from the argument right after
                    // the first one containing origname. Example: arguments [program, -origname,
                    // photo] give index 1, and the name becomes photo. The Skip check requires a
                    // following value; with origname last, the name is left unchanged.
                    var arguments = GetCommandLineArgs();
                    var idnOrignameArg = arguments.ToList().FindIndex(a => a.Contains("origname"));
                    if (idnOrignameArg > -1 && arguments.Skip(idnOrignameArg+1).Any())
                    {
                        background.Name = arguments[idnOrignameArg+1];
                    }
                }
                layersCollection.Insert(0, background);
            }

            // Each further layer is inserted at index 0, so the list ends up in reverse model
            // order with the background last: model [A, B, C] gives [C, B, A].
            foreach (var layer in layers.Skip(1))
            {
                layersCollection.Insert(0, new LayerViewModel(layer, _layersMenuCommands, false));
            }
            // Replacing the collection raises the Layers change; handlers that run later look up
            // layers in this new list.
            Layers = layersCollection;

            // Reselects by the saved Id, so CurrentLayer points to the new object; if the Id is
            // gone, SelectLayer receives null and CurrentLayer is left as it was.
            if (currentSelectedLayerId != null)
            {
                // try select layer
                SelectLayer(layersCollection.FirstOrDefault(x => x.Id == ((uint)currentSelectedLayerId)));
            }
        }

        /// <summary>
        /// The model's request to create a luminosity mask is passed straight back to the model's
        /// AddLuminosityMaskToLayer for the same layer Id.
        /// </summary>
        private void OnCreateLiminosityMask(uint layerId)
        {
            _layersModel.AddLuminosityMaskToLayer(layerId);
        }

        /// <summary>
        /// The flag flips after the mediator command runs and before the label and command are read
        /// again, since both derive from it. After showing, the item reads Hide Mask and holds
        /// HideMaskCommand.
        /// </summary>
        private void ShowMaskCommandExecute()
        {
            _mediatorContainer.MaskCommands.ShowMask.Execute();
            _isMaskShowed = true;

            _showHideMaskMenuItem.Name = ShowHideMaskCommandName;
            _showHideMaskMenuItem.Command = ShowHideMaskCommand;
        }

        /// <summary>
        /// Mirror of ShowMaskCommandExecute: after hiding, the item reads Show Mask and holds
        /// ShowMaskCommand.
        /// </summary>
        private void HideMaskCommandExecute()
        {
            _mediatorContainer.MaskCommands.HideMask.Execute();
            _isMaskShowed = false;

            _showHideMaskMenuItem.Name = ShowHideMaskCommandName;
            _showHideMaskMenuItem.Command = ShowHideMaskCommand;
        }
    }
}
