/*
 * Exposes a popup menu of tool modes and a crop flag, turning user choices into navigation
 * requests and reflecting navigation back into check marks. The constructor builds a
 * ToolsModesModel and hands it OnCurrentToolModeIsChanged. Each NavigationToModuleEvent the model
 * receives then unchecks every menu item, checks the one whose ItemData matches the target view,
 * and sets CropIsChecked. The menu always holds the crop item and adds transform, clone-stamp and
 * erase items only when the ShowCloneStampOrTransformation permission is enabled. Each item's
 * command is created lazily and forwards to a navigation method of the model.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.Enums;
using Common.UserControls.Controls.Models;
using Prism.Events;
using Prism.Commands;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using Common.Localizer.Helpers;
using Common.MVVM;

namespace Common.UserControls.Controls.ViewModels
{
    public class ToolsViewModel : ObservableItem
    {
        private bool _cropIsChecked;
        /// <summary>
        /// Set in Init before InitToolsModesPopupMenu reads the lazy command getters, which bind
        /// methods of this instance; reading them while it is null would throw.
        /// </summary>
        private ToolsModesModel _toolsModesModel;

        private ObservableCollection<CommonMenuItem> _toolsModesPopupMenu;
        public ObservableCollection<CommonMenuItem> ToolsModesPopupMenu
        {
            get { return _toolsModesPopupMenu; }
            set
            {
                _toolsModesPopupMenu = value;
                RaisePropertyChanged(() => ToolsModesPopupMenu);
            }
        }

        /// <summary>
        /// Starts true and changes only through SetToolsBesidesCropEnabledValue; nothing else in
        /// this class reads it.
        /// </summary>
        private bool _isToolsBesidesCropEnabled = true;
        public bool IsToolsBesidesCropEnabled
        {
            get { return _isToolsBesidesCropEnabled; }
            set
            {
                if (_isToolsBesidesCropEnabled != value)
                {
                    _isToolsBesidesCropEnabled = value;
                    RaisePropertyChanged(() => IsToolsBesidesCropEnabled);
                }
            }
        }

        public bool CropIsChecked
        {
            get { return _cropIsChecked; }
            set
            {
                if (_cropIsChecked != value)
                {
                    _cropIsChecked = value;
                    RaisePropertyChanged(() => CropIsChecked);
                }
            }
        }

        public ToolsViewModel()
        {
            Init();
        }

        private DelegateCommand<bool?> _cropCommand;
        public DelegateCommand<bool?> CropCommand
        {
            get
            {
                // Created on first read and reused afterwards, so every binding gets the same
                // instance.
                return _cropCommand
                       ?? (_cropCommand = new DelegateCommand<bool?>(SetCropMode));
            }
        }

        private DelegateCommand _cropToolsModeCommand;
        public DelegateCommand CropToolsModeCommand
        {
            get
            {
                return _cropToolsModeCommand
                       ?? (_cropToolsModeCommand = new DelegateCommand(_toolsModesModel.NavigateToCrop));
            }
        }

        private DelegateCommand _transformToolsModeCommand;
        public DelegateCommand TransformToolsModeCommand
        {
            get
            {
                return _transformToolsModeCommand
                       ?? (_transformToolsModeCommand = new DelegateCommand(_toolsModesModel.NavigateToTransform));
            }
        }

        private DelegateCommand _cloneToolsStampModeCommand;
        public DelegateCommand CloneToolsStampModeCommand
        {
            get
            {
                return _cloneToolsStampModeCommand
                       ?? (_cloneToolsStampModeCommand = new DelegateCommand(_toolsModesModel.NavigateToCloneStamp));
            }
        }

        private DelegateCommand _eraseToolsModeCommandCommand;
        public DelegateCommand EraseToolsModeCommand
        {
            get
            {
                return _eraseToolsModeCommandCommand
                       ?? (_eraseToolsModeCommandCommand = new DelegateCommand(_toolsModesModel.NavigateToErase));
            }
        }

        private void Init()
        {
            _toolsModesModel = new ToolsModesModel();
            // Assigned after the model's constructor has already subscribed, so an event delivered
            // in between finds no handler and is dropped.
            _toolsModesModel.CurrentToolModeIsChangedAction = OnCurrentToolModeIsChanged;

            // Must follow creation of the model, since building the items reads the tool commands.
            InitToolsModesPopupMenu();
        }

        public void SetCropMode(bool? isCropModeOn)
        {
            // Only true opens the crop tool; false and null both navigate to View.
            if (isCropModeOn.HasValue && isCropModeOn.Value)
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.ImageCropTool);
            }
            else
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.View);
            }
        }

        public void SetToolsBesidesCropEnabledValue(bool isEnabled)
        {
            IsToolsBesidesCropEnabled = isEnabled;
        }

        CommonMenuItem cropMenuItem;

        private void InitToolsModesPopupMenu()
        {
            ToolsModesPopupMenu = new ObservableCollection<CommonMenuItem>();

            // Pack URIs load the icons from resources built into the application.
            var cropIconImage = new BitmapImage(new Uri(@"pack://application:,,,/Resources/crop_tools@2x.png"));
            cropMenuItem = new CommonMenuItem(NavigationToViewEnum.ImageCropTool, "Crop".Translate(), CropToolsModeCommand,
                MenuItemTypeEnum.CheckBox, cropIconImage, 19, 19)
            {
                InputGestureText = "C"
            };

            ToolsModesPopupMenu.Add(cropMenuItem);
            // The menu therefore has either one item or four, with crop always first.
            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.ShowCloneStampOrTransformation))
            {
                var transformIconImage = new BitmapImage(new Uri(@"pack://application:,,,/Resources/transform@2x.png"));
                ToolsModesPopupMenu.Add(new CommonMenuItem(NavigationToViewEnum.Transform, "Free Transform".Translate(), TransformToolsModeCommand,
                    MenuItemTypeEnum.CheckBox, transformIconImage, 19, 19) { InputGestureText = "Ctrl+T" });
                var cloneStampIconImage = new BitmapImage(new Uri(@"pack://application:,,,/Resources/clone@2x.png"));
                ToolsModesPopupMenu.Add(new CommonMenuItem(NavigationToViewEnum.Clone, "Clone & Stamp".Translate(), CloneToolsStampModeCommand,
                    MenuItemTypeEnum.CheckBox, cloneStampIconImage, 19, 19) { InputGestureText = "Ctrl+J" });
                var eraseStampIconImage = new BitmapImage(new Uri(@"pack://application:,,,/Resources/erase@2x.png"));
                ToolsModesPopupMenu.Add(new CommonMenuItem(NavigationToViewEnum.MaskEraser, "Erase".Translate(), EraseToolsModeCommand,
                    MenuItemTypeEnum.CheckBox, eraseStampIconImage, 19, 19) { InputGestureText = "Ctrl+E" });
            }
        }

        private void OnCurrentToolModeIsChanged(NavigationToViewEnum view)
        {
            // Clears every item before checking the match, so at most one item stays checked;
            // ToList gives a copy to run ForEach over.
            ToolsModesPopupMenu.ToList().ForEach(p => p.IsChecked = false);
            // The cast unboxes ItemData and throws if an item holds anything other than a
            // NavigationToViewEnum.
            var menuItem = ToolsModesPopupMenu.FirstOrDefault(p => (NavigationToViewEnum)p.ItemData == view);
            // A view with no menu item, such as View, leaves the whole menu unchecked.
            if (menuItem != null)
            {
                menuItem.IsChecked = true;
            }

            // Set on every event, independently of the menu: navigating to Transform checks its
            // item and makes CropIsChecked false, and navigating to ImageCropTool makes it true.
            CropIsChecked = view == NavigationToViewEnum.ImageCropTool;
        }
    }
}
