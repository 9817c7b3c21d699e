/*
 * Holds one popup menu entry for binding. Its constructors chain down to the one that takes name
 * and kind. Name, Command, MenuItemType, IsChecked, IsEnabled and Children raise a change
 * notification when set. The icon, its size, the gesture text, View and ItemData are plain
 * properties that report no change, so they are to be set before the entry is shown.
 */
using System.Windows.Input;
using System.Windows.Media;
using Common.Infrastructure.Enums;
using Common.MVVM.DataModels.Enums;

namespace Common.MVVM.DataModels
{
    /// <summary>
    /// One entry of a popup menu: its caption, command, kind, optional icon and sub-entries, and
    /// ItemData, the object its command works on.
    /// </summary>
    public class CommonMenuItem : ObservableItem
    {
        private string _name;
        private bool _isChecked;
        /// <summary>
        /// New entries start enabled; only setting IsEnabled to false greys one out.
        /// </summary>
        private bool _isEnabled = true;
        private MenuItemTypeEnum _menuItemType;
        private CommonMenuItem[] _children;
        private ICommand _command;

        public CommonMenuItem()
        {
        }

        /// <summary>
        /// Sets the fields directly, so building an entry raises no change notification for its
        /// name or kind.
        /// </summary>
        public CommonMenuItem(string name, MenuItemTypeEnum menuItemType)
        {
            _name = name;
            _menuItemType = menuItemType;
        }

        /// <summary>
        /// An entry built with only a caption and a command gets the Normal kind.
        /// </summary>
        public CommonMenuItem(string name, ICommand command)
            : this(name, command, MenuItemTypeEnum.Normal)
        {
        }

        public CommonMenuItem(string name, ICommand command, MenuItemTypeEnum menuItemType)
            : this(name, menuItemType)
        {
            // Assigned through the property after the chained constructor has set name and kind,
            // so this one step does raise a notification.
            Command = command;
        }

        public CommonMenuItem(NavigationToViewEnum view, string name, ICommand command, MenuItemTypeEnum menuItemType, ImageSource image, double widthImage, double heightImage)
            : this(name, command, menuItemType)
        {
            View = view;
            // ItemData gets a boxed copy of view, so changing View later leaves ItemData at the
            // old value.
            ItemData = view;
            Image = image;
            WidthImage = widthImage;
            HeightImage = heightImage;
        }

        /// <summary>
        /// The view or tool this entry switches to, for entries made for one; it is their ItemData
        /// too.
        /// </summary>
        public NavigationToViewEnum View { get; set; }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged();
            }
        }

        public ICommand Command
        {
            get { return _command; }
            set
            {
                _command = value;
                RaisePropertyChanged();
            }
        }

        public MenuItemTypeEnum MenuItemType
        {
            get { return _menuItemType; }
            set
            {
                _menuItemType = value;
                RaisePropertyChanged();
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                RaisePropertyChanged();
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged();
            }
        }

        public string InputGestureText { get; set; }

        public ImageSource Image { get; set; }

        public double WidthImage { get; set; }

        public double HeightImage { get; set; }

        /// <summary>
        /// The object the entry's command works on; the entry itself is the command parameter.
        /// </summary>
        public object ItemData { get; set; }

        public CommonMenuItem[] Children
        {
            get { return _children; }
            // Only replacing the whole array notifies; changing an element of it in place does
            // not.
            set
            {
                _children = value;
                RaisePropertyChanged();
            }
        }
    }
}
