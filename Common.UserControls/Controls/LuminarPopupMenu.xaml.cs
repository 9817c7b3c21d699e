/*
 * Hosts a menu button whose popup lists LuminarPopupMenuItem entries, with the button style, item
 * template, placement, width and offsets exposed as dependency properties so callers can bind
 * them. Picking an entry in the PopupMenuListCommand list runs that entry's Command with the
 * control's DataContext as parameter, then sets IsPopupOpen to false. Each change to IsPopupOpen
 * clears the list's selection, so picking the same entry again still raises SelectionChanged, and
 * the handler ignores the null selection that the clearing produces.
 */
using Common.MVVM.DataModels;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
namespace Common.UserControls.Controls
{
    /// <summary>
    /// Interaction logic for LuminarPopupMenu.xaml
    /// </summary>
    public partial class LuminarPopupMenu : UserControl
    {
        #region Public Constructors

        public LuminarPopupMenu() => InitializeComponent();

        #endregion

        #region Public Properties

        /// <summary>
        /// Style of the menu button
        /// </summary>
        public Style ButtonStyle
        {
            get
            {
                return (Style)GetValue(ButtonStyleProperty);
            }

            set
            {
                SetValue(ButtonStyleProperty, value);
            }
        }

        /// <summary>
        /// Template for each LuminarPopupMenuItem in the popup list; null by default.
        /// </summary>
        public DataTemplate PopupItemTemplate
        {
            get
            {
                return (DataTemplate)GetValue(PopupItemTemplateProperty);
            }

            set
            {
                SetValue(PopupItemTemplateProperty, value);
            }
        }
        public bool IsButtonVisible
        {
            get
            {
                return (bool)GetValue(IsButtonVisibleProperty);
            }

            set
            {
                SetValue(IsButtonVisibleProperty, value);
            }
        }
        /// <summary>
        /// Open state of the popup; it defaults to false because its metadata gives only a change
        /// callback. The control sets it to false itself after an item is picked, and each change
        /// runs OnIsPopupOpenChanged.
        /// </summary>
        public bool IsPopupOpen
        {
            get
            {
                return (bool)GetValue(IsPopupOpenProperty);
            }

            set
            {
                SetValue(IsPopupOpenProperty, value);
            }
        }
        /// <summary>
        /// Items shown in the popup; the default is null rather than a shared collection, so each
        /// instance needs its own list from the caller.
        /// </summary>
        public ObservableCollection<LuminarPopupMenuItem> PopupMenuList
        {
            get
            {
                return (ObservableCollection<LuminarPopupMenuItem>)GetValue(PopupMenuListProperty);
            }

            set
            {
                SetValue(PopupMenuListProperty, value);
            }
        }
        /// <summary>
        /// Defaults to MousePoint, so the popup opens at the pointer unless a host sets another
        /// placement.
        /// </summary>
        public PlacementMode PopupPlacement
        {
            get
            {
                return (PlacementMode)GetValue(PopupPlacementProperty);
            }

            set
            {
                SetValue(PopupPlacementProperty, value);
            }
        }
        public double PopupWidth
        {
            get
            {
                return (double)GetValue(PopupWidthProperty);
            }

            set
            {
                SetValue(PopupWidthProperty, value);
            }
        }
        public double PopupHorizontalOffset
        {
            get
            {
                return (double)GetValue(PopupHorizontalOffsetProperty);
            }

            set
            {
                SetValue(PopupHorizontalOffsetProperty, value);
            }
        }
        public double PopupVerticalOffset
        {
            get
            {
                return (double)GetValue(PopupVerticalOffsetProperty);
            }

            set
            {
                SetValue(PopupVerticalOffsetProperty, value);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Runs on every selection change, including the one caused when OnIsPopupOpenChanged
        /// clears the selection; that pass sees a null SelectedItem and returns at the first check.
        /// Example: picking an item runs its command, then setting IsPopupOpen to false fires
        /// OnIsPopupOpenChanged, which sets SelectedItem to null and re-enters this method, which
        /// exits at once.
        /// </summary>
        private void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (PopupMenuListCommand.SelectedItem == null)
            {
                return;
            }

            // A selected item that is not a LuminarPopupMenuItem is ignored, and the popup stays
            // open.
            LuminarPopupMenuItem selectedSlider = PopupMenuListCommand.SelectedItem as LuminarPopupMenuItem;

            if (selectedSlider == null)
            {
                return;
            }

            // The command gets the control's DataContext, not the item; if CanExecute refuses it,
            // the command is skipped but the popup still closes.
            if (selectedSlider.Command != null && selectedSlider.Command.CanExecute(DataContext))
            {
                selectedSlider.Command?.Execute(DataContext);
            }
            // Closes whether or not a command ran; if the popup is already closed the value does
            // not change, so no change callback fires.
            SetValue(IsPopupOpenProperty, false);
        }

        /// <summary>
        /// Clears the selection on both opening and closing, so the list never shows a stale pick
        /// and re-choosing the same entry raises SelectionChanged.
        /// </summary>
        private static void OnIsPopupOpenChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            LuminarPopupMenu openState = sender as LuminarPopupMenu;
            if (openState == null)
            {
                return;
            }
            openState.PopupMenuListCommand.SelectedItem = null;
        }

        /// <summary>
        /// Marks mouse moves over the popup as handled so they stop bubbling to elements that
        /// contain this control.
        /// </summary>
        private void OnPopupMenuMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            e.Handled = true;
        }
        #endregion

        #region DependencyProperties
        public static readonly DependencyProperty ButtonStyleProperty =
           DependencyProperty.Register("ButtonStyle", typeof(Style), typeof(LuminarPopupMenu), new PropertyMetadata(null));

        public static readonly DependencyProperty PopupItemTemplateProperty =
           DependencyProperty.Register("PopupItemTemplate", typeof(DataTemplate), typeof(LuminarPopupMenu), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to true, so the button shows unless a host turns it off.
        /// </summary>
        public static readonly DependencyProperty IsButtonVisibleProperty =
           DependencyProperty.Register("IsButtonVisible", typeof(bool), typeof(LuminarPopupMenu), new PropertyMetadata(true));

        public static readonly DependencyProperty IsPopupOpenProperty =
           DependencyProperty.Register("IsPopupOpen", typeof(bool), typeof(LuminarPopupMenu), new PropertyMetadata(OnIsPopupOpenChanged));

        public static readonly DependencyProperty PopupPlacementProperty =
           DependencyProperty.Register("PopupPlacement", typeof(PlacementMode), typeof(LuminarPopupMenu), new UIPropertyMetadata(PlacementMode.MousePoint));

        public static readonly DependencyProperty PopupWidthProperty =
           DependencyProperty.Register("PopupWidth", typeof(double), typeof(LuminarPopupMenu), new UIPropertyMetadata(96.0));

        public static readonly DependencyProperty PopupHorizontalOffsetProperty =
           DependencyProperty.Register("PopupHorizontalOffset", typeof(double), typeof(LuminarPopupMenu), new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty PopupVerticalOffsetProperty =
           DependencyProperty.Register("PopupVerticalOffset", typeof(double), typeof(LuminarPopupMenu), new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty PopupMenuListProperty =
           DependencyProperty.Register("PopupMenuList", typeof(ObservableCollection<LuminarPopupMenuItem>), typeof(LuminarPopupMenu), new UIPropertyMetadata(null));
        #endregion
    }
}
