/*
 * Wraps one document layer as a bindable item for a layers list. It copies the layer's id, name,
 * blend mode, opacity, type, enabled state and image mapping into fields, then builds a context
 * menu with show/hide, delete, rename, blend mode, image mapping and mask entries. Name and
 * blend-mode changes go out through a LayerModel and come back through model events or the
 * LayerNameChanged aggregator event, and each handler drops events whose id differs from this
 * layer's Id. Menu checkmarks follow the current values by remembering the checked entry, clearing
 * it, then checking the newly matching one.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Imaging;
using Aurora.Layers.Commands;
using Aurora.Layers.DataModels;
using Aurora.Layers.Helpers;
using Aurora.Layers.Models;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.Enums;
using CyraTo;
using Prism.Commands;

namespace Aurora.Layers.ViewModels
{
    public partial class LayerViewModel : ObservableItem
    {
        #region Private fields

        /// <summary>
        /// Upper bounds for the thumbnail size, exposed read-only through ThumbMaxWidth and
        /// ThumbMaxHeight; ThumbWidth and ThumbHeight hold the current size separately.
        /// </summary>
        private const int _thumbMaxWidth = 19;
        private const int _thumbMaxHeight = 15;

        /// <summary>
        /// Model that receives name and blend-mode changes and raises the events that report blend
        /// mode and thumbnail updates back to this object.
        /// </summary>
        private LayerModel _layerModel;
        private ILayer _layer;
        private uint _id;
        private int _displayNumber;
        private string _name;
        private bool _isSelectedLayout;
        private bool _isLocked;
        private int _opacity;
        private int _thumbWidth;
        private int _thumbHeight;
        private BlendModeEnum _blendMode;
        private BitmapSource _imageMask;
        private BitmapSource _imagePreview;
        private LayerTypeEnum _layerType;
        private LayerEnabledEnum _layerEnabled;
        private bool _isEditing;
        /// <summary>
        /// Blend-mode entry that is currently checked, kept so its check can be cleared before
        /// another entry is checked.
        /// </summary>
        private CommonMenuItem _blendModeMenuItemSelected;
        private ImageMappingModes _imageMapping;
        private ObservableCollection<CommonMenuItem> _popupMenuLayer;
        private CommonMenuItem _showHideMaskMenuItem;
        private CommonMenuItem[] _imageMappingMenuItems;
        private CommonMenuItem _imageMappingMenuItem;
        /// <summary>
        /// Whether the mask is shown; both the label and the command of the show/hide mask entry
        /// are derived from it.
        /// </summary>
        private bool _isMaskShowed;
        private CommonMenuItem[] _blendModeList;
        private bool _isShowBlendMode;
        private BlendModeEnum _blendModeSelected;
        private CommonMenuItem _showHideLayerMenuItem;
        /// <summary>
        /// Image-mapping entry that is currently checked, handled like _blendModeMenuItemSelected.
        /// </summary>
        private CommonMenuItem _imageMappingMenuItemSelected;
        private ImageResizing _resizer;
        private LayersMenuCommands _layersMenuCommands;
        private ICommonCommandMediatorContainer _mediatorContainer;
        private DelegateCommand<string> _renameLayerChangeCommand;
        private DelegateCommand _showMaskCommand;
        private DelegateCommand _hideMaskCommand;
        private CommonMenuItem _deleteLayerMenuItem;
        private CommonMenuItem _duplicateLayerMenuItem;
        private CommonMenuItem _renameLayerMenuItem;
        private CommonMenuItem _blendModeMenuItem;
        private CommonMenuItem _maskMenuItem;

        #endregion Private fields

        #region Public properties

        /// <summary>
        /// Exposes the object itself as a property, so a binding can pass the whole view model
        /// along.
        /// </summary>
        public LayerViewModel Instance => this;
        public uint Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;

                _id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }
        public BlendModeEnum BlendMode
        {
            get { return _blendMode; }
            set
            {
                if (_blendMode == value)
                    return;

                _blendMode = value;
                RaisePropertyChanged(nameof(BlendMode));
            }
        }
        public BitmapSource ImageMask
        {
            get { return _imageMask; }
            set
            {
                if (Equals(_imageMask, value))
                    return;

                _imageMask = value;
                RaisePropertyChanged(nameof(ImageMask));
            }
        }
        /// <summary>
        /// Unlike the other setters, this one raises the change notification on every assignment,
        /// even when the value is the same.
        /// </summary>
        public BitmapSource ImagePreview
        {
            get { return _imagePreview; }
            set
            {
                _imagePreview = value;
                RaisePropertyChanged(() => ImagePreview);
            }
        }
        public LayerTypeEnum LayerType
        {
            get { return _layerType; }
            set
            {
                if (_layerType == value)
                    return;

                _layerType = value;
                RaisePropertyChanged(nameof(LayerType));
            }
        }
        /// <summary>
        /// Reads "Show Layer" while the layer is disabled and "Hide Layer" otherwise, translated on
        /// each read, so it has to be read again whenever _layerEnabled changes.
        /// </summary>
        private string ShowHideLayerCommandName => _layerEnabled == LayerEnabledEnum.Disabled ? TranslatorExtension.Translate("Show Layer") : TranslatorExtension.Translate("Hide Layer");

        public LayerEnabledEnum LayerEnabled
        {
            get { return _layerEnabled; }
            set
            {
                if (_layerEnabled == value)
                    return;

                _layerEnabled = value;
                // Renames the existing menu item in place. Init writes _layerEnabled directly
                // instead of using this setter, because this menu item is created only later in
                // Init.
                _showHideLayerMenuItem.Name = ShowHideLayerCommandName;
                RaisePropertyChanged(nameof(LayerEnabled));
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;

                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }
        public int DisplayNumber
        {
            get { return _displayNumber; }
            set
            {
                if (_displayNumber == value)
                    return;

                _displayNumber = value;
                RaisePropertyChanged(nameof(DisplayNumber));
            }
        }
        public bool IsSelectedLayout
        {
            get { return _isSelectedLayout; }
            set
            {
                if (_isSelectedLayout == value)
                    return;

                _isSelectedLayout = value;
                RaisePropertyChanged(nameof(IsSelectedLayout));
            }
        }
        public int Opacity
        {
            get { return _opacity; }
            set
            {
                if (_opacity == value)
                    return;

                _opacity = value;
                RaisePropertyChanged(nameof(Opacity));
            }
        }
        public bool IsLocked
        {
            get { return _isLocked; }
            set
            {
                if (_isLocked == value)
                    return;

                _isLocked = value;
                RaisePropertyChanged(nameof(IsLocked));
            }
        }
        public int ThumbWidth
        {
            get { return _thumbWidth; }
            set
            {
                if (_thumbWidth == value)
                    return;

                _thumbWidth = value;
                RaisePropertyChanged(nameof(ThumbWidth));
            }
        }
        public int ThumbHeight
        {
            get { return _thumbHeight; }
            set
            {
                if (_thumbHeight == value)
                    return;

                _thumbHeight = value;
                RaisePropertyChanged(nameof(ThumbHeight));
            }
        }
        public int ThumbMaxWidth => _thumbMaxWidth;
        public int ThumbMaxHeight => _thumbMaxHeight;
        public bool IsEditing
        {
            get { return _isEditing; }
            set
            {
                if (_isEditing == value)
                    return;

                _isEditing = value;
                RaisePropertyChanged(nameof(IsEditing));
            }
        }
        public ImageMappingModes ImageMapping
        {
            get { return _imageMapping; }
            set
            {
                if (_imageMapping == value)
                    return;

                _imageMapping = value;
                RaisePropertyChanged(nameof(ImageMapping));
            }
        }
        public ObservableCollection<CommonMenuItem> PopupMenuLayer
        {
            get { return _popupMenuLayer; }
            set
            {
                _popupMenuLayer = value;
                RaisePropertyChanged(nameof(PopupMenuLayer));
            }
        }
        public bool IsShowBlendMode
        {
            get { return _isShowBlendMode; }
            set
            {
                if (_isShowBlendMode == value)
                    return;

                _isShowBlendMode = value;
                RaisePropertyChanged(nameof(IsShowBlendMode));
            }
        }
        public BlendModeEnum BlendModeSelected
        {
            get { return _blendModeSelected; }
            set
            {
                if (_blendModeSelected == value)
                    return;

                _blendModeSelected = value;
                RaisePropertyChanged(nameof(BlendModeSelected));
            }
        }
        /// <summary>
        /// True exactly when the layer is not locked; LayerType is not consulted. It decides
        /// whether the blend-mode menu is enabled.
        /// </summary>
        public bool IsCurrentLayerOriginal => !IsLocked;
        /// <summary>
        /// Reads "Hide Mask" while the mask is shown and "Show Mask" otherwise.
        /// </summary>
        private string ShowHideMaskCommandName => _isMaskShowed ? TranslatorExtension.Translate("Hide Mask") : TranslatorExtension.Translate("Show Mask");

        public CommonMenuItem[] BlendModeList
        {
            get { return _blendModeList; }
            set
            {
                if (_blendModeList == value)
                    return;

                _blendModeList = value;
                RaisePropertyChanged("BlendModeList");
            }
        }
        /// <summary>
        /// Created on first read; the view passes the edited text, which reaches RenameLayer.
        /// </summary>
        public DelegateCommand<string> LayerNameChangeCommand => _renameLayerChangeCommand
            ?? (_renameLayerChangeCommand = new DelegateCommand<string>(RenameLayer));
        /// <summary>
        /// Picks the command each time it is read. The menu item keeps whichever command it was
        /// given, so ShowMask and HideMask assign it again after flipping _isMaskShowed.
        /// </summary>
        private DelegateCommand ShowHideMaskCommand => _isMaskShowed ? HideMaskCommand : ShowMaskCommand;
        private DelegateCommand ShowMaskCommand => _showMaskCommand ?? (_showMaskCommand = new DelegateCommand(ShowMask));
        private DelegateCommand HideMaskCommand => _hideMaskCommand ?? (_hideMaskCommand = new DelegateCommand(HideMask));
        #endregion Public properties

        #region Constructor

        public LayerViewModel(ILayer layer, LayersMenuCommands layersMenuCommands, bool isLocked = false)
        {
            Init(layer, layersMenuCommands, isLocked);
        }

        /// <summary>
        /// Order matters here. Fields are filled before the menu is built, because the menu reads
        /// IsLocked, LayerType and BlendMode. UpdateSelectionBlendMode runs last because it
        /// enumerates BlendModeList, which only exists once InitBlendModeMenuItems has run.
        /// </summary>
        private void Init(ILayer layer, LayersMenuCommands layersMenuCommands, bool isLocked = false)
        {
            // Every instance subscribes to the same aggregator event and so receives renames for
            // all layers; OnLayerNameChanged filters them by Id.
            EventContainer.EventInstance.EventAggregator.GetEvent<LayerNameChanged>().Subscribe(OnLayerNameChanged);

            // Mediator whose MaskCommands are executed by ShowMask and HideMask.
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _layerModel = new LayerModel(layer, isLocked);
            _layersMenuCommands = layersMenuCommands;
            _layer = layer;
            _resizer = new ImageResizing();

            _id = layer.ID;
            _blendMode = layer.BlendMode;
            _displayNumber = layer.DisplayNumber;
            _name = layer.Name;
            // The layer's opacity is scaled by 100 and truncated toward zero, so 0.5 gives 50 and
            // 0.755 gives 75.
            _opacity = (int)(layer.Opacity * 100.0);
            _layerType = layer.LayerType;
            _layerEnabled = layer.LayerEnabled;
            _isLocked = isLocked;
            _imageMapping = _layer.ImageMappingMode;
            // Handlers are attached before UpdateThumbnail is called, so a thumbnail raised during
            // that call can already reach ImagePreview.
            _layerModel.LayerBlendModeChanged += OnBlendModeChanged;
            _layerModel.ThumbnailUpdated += OnThumbnailUpdated;

            _layerModel.UpdateThumbnail();
            InitPopupMenuLayer();
            UpdateSelectionBlendMode();
        }

        private void OnThumbnailUpdated(BitmapSource thumbnail)
        {
            ImagePreview = thumbnail;
        }

        #endregion Constructor

        #region Methods

        #region Context menu

        /// <summary>
        /// Menu order is show/hide layer, then delete and rename, then blend mode, then image
        /// mapping, then mask. A separator sits between each group. The collection is replaced, not
        /// cleared, so bindings get a PropertyChanged for PopupMenuLayer.
        /// </summary>
        private void InitPopupMenuLayer()
        {
            PopupMenuLayer = new ObservableCollection<CommonMenuItem>();

            InitShowHideLayerMenuItem();
            PopupMenuLayer.Add(LayersMenuHelper.CreateSeparator());

            InitDeleteLayerMenuItem();
            AddRenameLayerMenuItem();
            PopupMenuLayer.Add(LayersMenuHelper.CreateSeparator());

            InitBlendModeMenuItems();
            PopupMenuLayer.Add(LayersMenuHelper.CreateSeparator());

            InitImageMappingMenuItems();
            PopupMenuLayer.Add(LayersMenuHelper.CreateSeparator());

            InitMaskMenuItems();
        }

        /// <summary>
        /// Ignores changes for other layer ids. Otherwise it sets BlendMode and scans BlendModeList
        /// for the first entry whose parameters carry that mode, skipping entries without ItemData.
        /// If nothing matches, BlendModeSelected keeps its previous value. The checkmark is moved
        /// afterwards in either case.
        /// </summary>
        private void OnBlendModeChanged(uint layerID, BlendModeEnum blendMode)
        {
            if (Id != layerID)
                return;

            BlendMode = blendMode;

            CommonMenuItem menuItem = null;

            foreach (var commonMenuItem in BlendModeList)
            {
                if (commonMenuItem.ItemData == null)
                    continue;

                // Every entry with ItemData is assumed to hold MenuItemBlendModeCommandParameters;
                // any other type makes this cast throw.
                var blendItemData = (MenuItemBlendModeCommandParameters)commonMenuItem.ItemData;
                if (blendItemData.BlendMode != BlendMode)
                    continue;

                menuItem = commonMenuItem;
                break;
            }

            if (menuItem?.ItemData != null)
                BlendModeSelected = ((MenuItemBlendModeCommandParameters)menuItem.ItemData).BlendMode;

            UpdateSelectionBlendMode();
        }

        /// <summary>
        /// Receives renames for every layer, so only the one whose LayerId equals Id updates Name;
        /// this is how renames from RenameLayer become visible.
        /// </summary>
        private void OnLayerNameChanged(LayerNameChangedParameters parameters)
        {
            if (parameters.LayerId != Id)
                return;

            Name = parameters.Name;
        }

        /// <summary>
        /// The entry is disabled for locked layers, and this view model is passed as the command
        /// parameter of the static ChangeLayerEnabledCommand.
        /// </summary>
        private void InitShowHideLayerMenuItem()
        {
            var menuType = IsLocked ? MenuItemTypeEnum.DisableValue : MenuItemTypeEnum.EnableValue;

            _showHideLayerMenuItem = 
                LayersMenuHelper.CreateSimpleMenuItem(
                    ShowHideLayerCommandName,
                    LayersMenuStaticCommands.ChangeLayerEnabledCommand,
                    menuType,
                    this);

            PopupMenuLayer.Add(_showHideLayerMenuItem);
        }

        private void InitDeleteLayerMenuItem()
        {
            var menuType = IsLocked ? MenuItemTypeEnum.DisableValue : MenuItemTypeEnum.EnableValue;

            _deleteLayerMenuItem =
                LayersMenuHelper.CreateSimpleMenuItem(
                    TranslatorExtension.Translate("Delete Layer"),
                    LayersMenuStaticCommands.DeleteLayerCommand,
                    menuType,
                    this);

            PopupMenuLayer.Add(_deleteLayerMenuItem);
        }

        /// <summary>
        /// Always created disabled. Unlike the other entries it uses the instance command from
        /// _layersMenuCommands rather than a static one.
        /// </summary>
        private void AddDuplicateLayerMenuItem()
        {
            const MenuItemTypeEnum menuType = MenuItemTypeEnum.DisableValue;

            _duplicateLayerMenuItem =
                LayersMenuHelper.CreateSimpleMenuItem(
                    TranslatorExtension.Translate("Duplicate Layer"),
                    _layersMenuCommands.DuplicateLayerCommand,
                    menuType,
                    this);

            PopupMenuLayer.Add(_duplicateLayerMenuItem);
        }

        /// <summary>
        /// Disabled for locked layers, like show/hide and delete.
        /// </summary>
        private void AddRenameLayerMenuItem()
        {
            var menuType = IsLocked ? MenuItemTypeEnum.DisableValue : MenuItemTypeEnum.EnableValue;

            _renameLayerMenuItem =
                LayersMenuHelper.CreateSimpleMenuItem(
                    TranslatorExtension.Translate("Rename Layer"),
                    LayersMenuStaticCommands.RenameLayerCommand,
                    menuType,
                    this);

            PopupMenuLayer.Add(_renameLayerMenuItem);
        }

        private void RenameLayer(string newName)
        {
            // The name is changed through the model. The Name property is only updated from the
            // LayerNameChanged event for this layer's id. The edit box closes once the name is sent.
            _layerModel.ChangeLayerName(newName);
            IsEditing = false;
        }

        /// <summary>
        /// The helper builds the parent entry with one child per blend mode, and those children
        /// become BlendModeList. UpdateIsShowBlendMode has to follow that assignment because it
        /// enumerates the list. The parent entry is enabled only when IsShowBlendMode is true, i.e.
        /// when the layer is unlocked.
        /// </summary>
        private void InitBlendModeMenuItems()
        {
            _blendModeMenuItem =
                LayersMenuHelper.CreateBlendModeMenuItem(this);
            BlendModeList = _blendModeMenuItem.Children;

            UpdateIsShowBlendMode();
            var menuType = IsShowBlendMode
                ? MenuItemTypeEnum.EnableValue
                : MenuItemTypeEnum.DisableValue;
            _blendModeMenuItem.MenuItemType = menuType;

            PopupMenuLayer.Add(_blendModeMenuItem);
        }

        /// <summary>
        /// Skips the call when the mode is unchanged. BlendMode itself is not set here; it changes
        /// in OnBlendModeChanged when the model reports the change for this id, and the checkmark
        /// follows BlendMode.
        /// </summary>
        internal void SetBlendMode(BlendModeEnum blendMode)
        {
            if (BlendMode == blendMode)
                return;

            _layerModel.SetBlendMode(blendMode);
            UpdateSelectionBlendMode();
        }

        /// <summary>
        /// Sets BlendModeSelected from the first entry matching BlendMode, leaving it unchanged if
        /// none matches. It then sets IsShowBlendMode from the lock state.
        /// </summary>
        private void UpdateIsShowBlendMode()
        {
            var menuItem = BlendModeList.FirstOrDefault((x) =>
            {
                if (x.ItemData == null)
                    return false;

                var blendItemData = (MenuItemBlendModeCommandParameters)x.ItemData;
                return blendItemData.BlendMode == BlendMode;
            });

            if (menuItem != null)
                BlendModeSelected = ((MenuItemBlendModeCommandParameters)menuItem.ItemData).BlendMode;

            IsShowBlendMode = IsCurrentLayerOriginal;
        }

        /// <summary>
        /// Unchecks the previous entry, then checks the first entry whose mode equals BlendMode. If
        /// none matches, no entry stays checked and the field becomes null.
        /// </summary>
        private void UpdateSelectionBlendMode()
        {
            if (_blendModeMenuItemSelected != null)
                _blendModeMenuItemSelected.IsChecked = false;

            _blendModeMenuItemSelected = BlendModeList.FirstOrDefault((x) =>
            {
                if (x.ItemData == null)
                    return false;

                var blendItemData = (MenuItemBlendModeCommandParameters)x.ItemData;
                return blendItemData.BlendMode == BlendMode;
            });

            if (_blendModeMenuItemSelected != null)
                _blendModeMenuItemSelected.IsChecked = true;
        }

        private void InitImageMappingMenuItems()
        {
            // Image mapping entries are enabled only for layers of type Original. This is decided
            // once, when the menu is built.
            var menuItemType = LayerType == LayerTypeEnum.Original
                ? MenuItemTypeEnum.EnableValue
                : MenuItemTypeEnum.DisableValue;
            _imageMappingMenuItem =
                LayersMenuHelper.CreateImageMappingMenuItem(menuItemType, this);

            _imageMappingMenuItems = _imageMappingMenuItem.Children;

            PopupMenuLayer.Add(_imageMappingMenuItem);
            UpdateSelectionImageMapping();
        }

        /// <summary>
        /// Same uncheck-then-check pattern as the blend-mode selection, keyed on ImageMapping. A
        /// caller has to set ImageMapping before calling it, and _imageMappingMenuItems must
        /// already exist.
        /// </summary>
        internal void UpdateSelectionImageMapping()
        {
            if (_imageMappingMenuItemSelected != null)
                _imageMappingMenuItemSelected.IsChecked = false;

            _imageMappingMenuItemSelected = _imageMappingMenuItems.FirstOrDefault((x) =>
            {
                if (x.ItemData == null)
                    return false;

                var imageMappingItemData = (MenuItemImageMappingCommandParameter)x.ItemData;
                return imageMappingItemData.Mode == ImageMapping;
            });

            if (_imageMappingMenuItemSelected != null)
                _imageMappingMenuItemSelected.IsChecked = true;
        }

        /// <summary>
        /// The show/hide entry is always enabled, has no command parameter, and is placed inside
        /// the mask entry built by the helper rather than added to the popup directly.
        /// </summary>
        private void InitMaskMenuItems()
        {
            _showHideMaskMenuItem =
                LayersMenuHelper.CreateSimpleMenuItem(ShowHideMaskCommandName,
                ShowHideMaskCommand,
                MenuItemTypeEnum.EnableValue,
                null);
            _maskMenuItem =
                LayersMenuHelper.CreateMaskMenuItem(this, _showHideMaskMenuItem);

            PopupMenuLayer.Add(_maskMenuItem);
        }

        #endregion Context menu

        #region Commands

        /// <summary>
        /// The flag is flipped before the label and command are read again. After showing, the
        /// entry therefore reads "Hide Mask" and runs HideMask.
        /// </summary>
        private void ShowMask()
        {
            _mediatorContainer.MaskCommands.ShowMask.Execute();
            _isMaskShowed = true;
            _showHideMaskMenuItem.Name = ShowHideMaskCommandName;
            _showHideMaskMenuItem.Command = ShowHideMaskCommand;
        }

        /// <summary>
        /// Mirror of ShowMask: after hiding, the entry reads "Show Mask" and runs ShowMask again.
        /// </summary>
        private void HideMask()
        {
            _mediatorContainer.MaskCommands.HideMask.Execute();
            _isMaskShowed = false;
            _showHideMaskMenuItem.Name = ShowHideMaskCommandName;
            _showHideMaskMenuItem.Command = ShowHideMaskCommand;
        }

        #endregion Commands

        #endregion Methods
    }
}
