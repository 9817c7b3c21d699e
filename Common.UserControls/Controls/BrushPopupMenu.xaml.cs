/*
 * Keeps one layout's brush button in step with the mask modules: checking it opens a popup of mask
 * modes, or, while a mask module is already shown, selects this control's layout and returns to
 * its mode. Three dependency properties drive a cycle of change callbacks. IsBrushButtonChecked
 * runs CheckMode, IsPopupOpen runs CheckButtonState, and SelectedLayout runs CheckSelected, and
 * each of these may set another of the properties, so the order in which flags are set inside them
 * matters. Navigation events from the Prism event aggregator keep IsModeSelected and the button
 * state matched to the module the NavigationManager reports.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using Prism.Commands;
using Prism.Events;

using Common.Core.Interfaces;
using Common.MVVM.DataModels;
using Common.Localizer.Helpers;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Events.Navigation;

namespace Common.UserControls.Controls
{
    public partial class BrushPopupMenu : UserControl
    {
        #region Static fields

        /// <summary>
        /// Each change re-checks whether the selected layout is this control's own, matched by
        /// IdLayout (see CheckSelected).
        /// </summary>
        public static readonly DependencyProperty SelectedLayoutProperty =
             DependencyProperty.Register("SelectedLayout",
                                         typeof(ILayout),
                                         typeof(BrushPopupMenu),
                                         new PropertyMetadata(OnSelectedLayoutChanged));

        /// <summary>
        /// Executed with the menu or button parameter before any mode switch, so the owner can
        /// select this control's layout.
        /// </summary>
        public static readonly DependencyProperty ChangeSelectCommandProperty =
            DependencyProperty.Register("ChangeSelectCommand",
                                        typeof(DelegateCommand<Object>),
                                        typeof(BrushPopupMenu));

        public static readonly DependencyProperty IsBrushButtonEnableProperty =
            DependencyProperty.Register("IsBrushButtonEnable",
                                        typeof(Boolean),
                                        typeof(BrushPopupMenu),
                                        new PropertyMetadata(true));

        public static readonly DependencyProperty IsButtonVisibleProperty =
            DependencyProperty.Register("IsButtonVisible",
                                        typeof(Boolean),
                                        typeof(BrushPopupMenu),
                                        new PropertyMetadata(true));

        /// <summary>
        /// Compared with ILayout.ID to decide whether the selected layout belongs to this control;
        /// defaults to 0.
        /// </summary>
        public static readonly DependencyProperty IdLayoutProperty =
            DependencyProperty.Register("IdLayout",
                                        typeof(uint),
                                        typeof(BrushPopupMenu),
                                        new PropertyMetadata((uint)0));

        /// <summary>
        /// True while this control's layout is selected in a mask module; if the button is then
        /// unchecked, CheckMode navigates to the develop module.
        /// </summary>
        public static readonly DependencyProperty IsModeSelectedProperty =
            DependencyProperty.Register("IsModeSelected",
                                        typeof(Boolean),
                                        typeof(BrushPopupMenu),
                                        new PropertyMetadata(false));

        /// <summary>
        /// Registered privately, so only this control fills the menu; BrushPopupMenuLoaded rebuilds
        /// the list.
        /// </summary>
        private static readonly DependencyProperty PopupMenuListProperty =
            System.Windows.DependencyProperty.Register("PopupMenuList",
                                                       typeof(ObservableCollection<LuminarPopupMenuItem>),
                                                       typeof(BrushPopupMenu),
                                                       new UIPropertyMetadata());
        #endregion

        #region Dependency Properties

        public ILayout SelectedLayout
        {
            get
            {
                return (ILayout)GetValue(SelectedLayoutProperty);
            }

            set
            {
                SetValue(SelectedLayoutProperty, value);
            }
        }

        public DelegateCommand<Object> ChangeSelectCommand
        {
            get
            {
                return (DelegateCommand<Object>)GetValue(ChangeSelectCommandProperty);
            }
            set
            {
                SetValue(ChangeSelectCommandProperty, value);
            }
        }

        public Boolean IsModeSelected
        {
            get
            {
                return (Boolean)GetValue(IsModeSelectedProperty);
            }
            set
            {
                SetValue(IsModeSelectedProperty, value);
            }
        }

        public UInt32 IdLayout
        {
            get
            {
                return (UInt32)GetValue(IdLayoutProperty);
            }
            set
            {
                SetValue(IdLayoutProperty, value);
            }
        }

        public Boolean IsButtonVisible
        {
            get
            {
                return (Boolean)GetValue(IsButtonVisibleProperty);
            }
            set
            {
                SetValue(IsButtonVisibleProperty, value);
            }
        }

        public Boolean IsBrushButtonEnable
        {
            get
            {
                return (Boolean)GetValue(IsBrushButtonEnableProperty);
            }
            set
            {
                SetValue(IsBrushButtonEnableProperty, value);
            }
        }

        /// <summary>
        /// A change to false runs CheckButtonState, which clears the list selection and may uncheck
        /// the button.
        /// </summary>
        public static readonly DependencyProperty IsPopupOpenProperty =
            DependencyProperty.Register("IsPopupOpen",
                                        typeof(bool),
                                        typeof(BrushPopupMenu),
                                        new PropertyMetadata(false, OnIsPopupOpenChanged));

        public Boolean IsPopupOpen
        {
            get
            {
                return (Boolean)GetValue(IsPopupOpenProperty);
            }
            set
            {
                SetValue(IsPopupOpenProperty, value);
            }
        }

        /// <summary>
        /// Every change runs CheckMode, so setting this from code has the same effect as the user
        /// toggling the button.
        /// </summary>
        private static readonly DependencyProperty IsBrushButtonCheckedProperty =
            DependencyProperty.Register("IsBrushButtonChecked",
                                        typeof(bool),
                                        typeof(BrushPopupMenu),
                                        new PropertyMetadata(OnIsBrushButtonCheckedChanged));

        public Boolean IsBrushButtonChecked
        {
            get
            {
                return (Boolean)GetValue(IsBrushButtonCheckedProperty);
            }
            set
            {
                SetValue(IsBrushButtonCheckedProperty, value);
            }
        }

        private ObservableCollection<LuminarPopupMenuItem> PopupMenuList
        {
            get { return (ObservableCollection<LuminarPopupMenuItem>)GetValue(PopupMenuListProperty); }
            set { SetValue(PopupMenuListProperty, value); }
        }
        #endregion

        #region Ctor

        /// <summary>
        /// The aggregator must be taken before Init, which subscribes through it.
        /// </summary>
        public BrushPopupMenu()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            InitializeComponent();
            Init();
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Runs the chosen item's command with the control's DataContext as parameter, then closes
        /// the popup; a null selection, as raised when CheckButtonState clears it, does nothing.
        /// </summary>
        private void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;

            if (PopupMenuListCommand.SelectedItem == null)
            {
                return;
            }

            LuminarPopupMenuItem menuItem = PopupMenuListCommand.SelectedItem as LuminarPopupMenuItem;
            if (menuItem == null)
            {
                return;
            }

            // An item without a command only closes the popup.
            menuItem.Command?.Execute(DataContext);
            SetValue(IsPopupOpenProperty, false);
        }

        private static void OnIsBrushButtonCheckedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            BrushPopupMenu popupMenu = sender as BrushPopupMenu;
            if (popupMenu == null)
            {
                return;
            }

            popupMenu.CheckMode();
        }

        /// <summary>
        /// Unchecked: closes the popup and leaves for the develop module if this layout was in a
        /// mask mode. Checked: while a mask module is shown, switches the selection to this layout
        /// without opening the menu; otherwise opens the menu so a mode can be picked.
        /// </summary>
        private void CheckMode()
        {
            if (!IsBrushButtonChecked)
            {
                HidePopup();

                if (IsModeSelected && IsMaskModeActive())
                {
                    NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.DevelopModule);
                }
            }
            else
            {
                if (IsMaskModeActive())
                {
                    ChangeSelect(DataContext);
                }
                else
                {
                    ShowPopup();
                }
            }
        }

        private void HidePopup()
        {
            SetValue(IsPopupOpenProperty, false);
        }

        private void ShowPopup()
        {
            SetValue(IsPopupOpenProperty, true);
        }

        /// <summary>
        /// Writes only on a real change of value.
        /// </summary>
        private void SetModeSelected(bool isModeSelected)
        {
            if (IsModeSelected != isModeSelected)
            {
                SetValue(IsModeSelectedProperty, isModeSelected);
            }
        }

        /// <summary>
        /// Sets only when not already checked, so CheckMode runs once per actual transition and not
        /// again on a repeat call.
        /// </summary>
        private void CheckedButton()
        {
            if (!IsBrushButtonChecked)
            {
                SetValue(IsBrushButtonCheckedProperty, true);
            }
        }

        /// <summary>
        /// Clears only when checked, which keeps CheckMode from running for a value that is already
        /// false.
        /// </summary>
        private void UncheckedButton()
        {
            if (IsBrushButtonChecked)
            {
                SetValue(IsBrushButtonCheckedProperty, false);
            }
        }

        private static void OnIsPopupOpenChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            BrushPopupMenu popupMenu = sender as BrushPopupMenu;
            if (popupMenu == null)
            {
                return;
            }

            popupMenu.CheckButtonState();
        }

        /// <summary>
        /// Runs after every IsPopupOpen change; opening is ignored.
        /// </summary>
        private void CheckButtonState()
        {
            if (IsPopupOpen) // if popup is opended do nothing
            {
                return;
            }

            // Clearing lets the same item be picked again next time, since SelectionChanged is
            // raised only when the selection changes; the null it produces is ignored by
            // ListBoxSelectionChanged.
            PopupMenuListCommand.SelectedItem = null;

            if (IsMaskModeActive()) // if brush mode is active keep button checked
            {
                return;
            }
            else // if tool mode is active uncheck button
            {
                // Outside the mask modules, closing the popup also unchecks the button; the guard
                // in UncheckedButton makes this a no-op when it is already unchecked.
                UncheckedButton();
            }
        }

        private static void OnSelectedLayoutChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            BrushPopupMenu popupMenu = sender as BrushPopupMenu;
            if (popupMenu == null)
            {
                return;
            }

            popupMenu.CheckSelected(popupMenu.SelectedLayout);
        }

        /// <summary>
        /// _selectedLayout is stored first because CheckedButton re-enters CheckMode and
        /// ChangeSelect, which must find this layout already selected. Example: IdLayout 3 and a
        /// layout with ID 3 in the gradient module set IsModeSelected to true and check the button;
        /// CheckMode sees a mask module and calls ChangeSelect, which returns early without running
        /// the command again. A matching layout outside the mask modules leaves both flags
        /// unchanged.
        /// </summary>
        private void CheckSelected(ILayout layout)
        {
            _selectedLayout = layout;

            if (layout == null || layout.ID != IdLayout)
            {
                // IsModeSelected is cleared before unchecking, so the CheckMode run started by
                // UncheckedButton skips the navigation to the develop module.
                SetModeSelected(false);
                UncheckedButton();
                return;
            }

            if (layout.ID == IdLayout && IsMaskModeActive())
            {
                SetModeSelected(true);
                CheckedButton();
            }
        }

        /// <summary>
        /// Entering a mask module marks the mode selected only if the button is checked. Any other
        /// module clears the mode and then unchecks, in the same order as CheckSelected and for the
        /// same reason.
        /// </summary>
        private void OnNavigationToModuleEvent(NavigationToViewEnum mode)
        {
            switch (mode)
            {
                case NavigationToViewEnum.MaskModule:
                case NavigationToViewEnum.GradientModule:
                case NavigationToViewEnum.RadialModule:
                {
                    if (IsBrushButtonChecked)
                    {
                        SetModeSelected(true);
                    }

                    break;
                }

                default:
                {
                    SetModeSelected(false);
                    UncheckedButton();
                    break;
                }
            }
        }
        #endregion

        #region Popup mouse events

        /// <summary>
        /// Marks mouse moves inside the popup handled so they stop bubbling to the control's
        /// ancestors.
        /// </summary>
        private void OnPopupMenuMouseMove(object sender, MouseEventArgs e)
        {
            e.Handled = true;
        }
        #endregion

        #region Button commands

        /// <summary>
        /// The owner's selection command runs first, then the mask mode switch; Gradient and Radial
        /// below differ only in the target module.
        /// </summary>
        private void Brush(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.MaskModule);
        }

        private void Gradient(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.GradientModule);
        }

        private void Radial(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.RadialModule);
        }

        /// <summary>
        /// Applies a luminosity mask to this control's layout id instead of navigating to a module.
        /// </summary>
        private void Luminosity(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.SetLuminocityMask(IdLayout);
        }

        /// <summary>
        /// Returns at once when this control's layout is already selected. Otherwise it selects the
        /// layout and asks MaskModesManager to navigate to its actual mode.
        /// </summary>
        private void ChangeSelect(Object obj)
        {
            if (_selectedLayout != null && _selectedLayout.ID == IdLayout)
            {
                return;
            }

            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToActualMode();
        }
        #endregion

        #region Private methods

        private void Init()
        {
            // Handled on the UI thread because the handler sets dependency properties; the false
            // argument keeps only a weak reference to the handler, so the subscription alone does
            // not keep the control alive.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleEvent, ThreadOption.UIThread, false);
        }

        /// <summary>
        /// The mask, gradient and radial modules count as mask modes; any other module returns
        /// false.
        /// </summary>
        private bool IsMaskModeActive()
        {
            var mode = NavigationManager.Instance.GetCurrentModule();

            switch (mode)
            {
                case NavigationToViewEnum.MaskModule:
                case NavigationToViewEnum.GradientModule:
                case NavigationToViewEnum.RadialModule:
                {
                    return true;
                }

                default:
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Builds a new list on each Loaded event: the brush item always, then the gradient, radial
        /// and luminosity items in that order, each only when its permission is enabled.
        /// </summary>
        private void BrushPopupMenuLoaded(object sender, RoutedEventArgs e)
        {
            PopupMenuList = new ObservableCollection<LuminarPopupMenuItem>();

            PopupMenuList.Add(
                new LuminarPopupMenuItem
                {
                    Name = TranslatorExtension.Translate("Brush"),
                    Command = new DelegateCommand<Object>(Brush),
                    WidthImage = 15,
                    HeightImage = 13,
                    Image = new BitmapImage(new Uri("pack://application:,,,/Resources/brush@2x.png"))
                });

            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.GradientMode))
            {
                PopupMenuList.Add(
                    new LuminarPopupMenuItem
                    {
                        Name = TranslatorExtension.Translate("Gradient Mask"),
                        Command = new DelegateCommand<Object>(Gradient),
                        WidthImage = 15,
                        HeightImage = 13,
                        Image = new BitmapImage(new Uri("pack://application:,,,/Resources/gradient@2x.png"))
                    });
            }

            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.RadialMode))
            {
                PopupMenuList.Add(
                    new LuminarPopupMenuItem
                    {
                        Name = TranslatorExtension.Translate("Radial Mask"),
                        Command = new DelegateCommand<Object>(Radial),
                        WidthImage = 15,
                        HeightImage = 15,
                        Image = new BitmapImage(new Uri("pack://application:,,,/Resources/radial@2x.png"))
                    });
            }

            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.LuminosityMode))
            {
                PopupMenuList.Add(
                    new LuminarPopupMenuItem
                    {
                        Name = TranslatorExtension.Translate("Luminosity Mask"),
                        Command = new DelegateCommand<Object>(Luminosity),
                        WidthImage = 15,
                        HeightImage = 15,
                        Image = new BitmapImage(new Uri("pack://application:,,,/Resources/luminosity@2x.png"))
                    });
            }
        }
        #endregion

        #region Private fields

        private readonly IEventAggregator _eventAggregator;
        private ILayout _selectedLayout;
        #endregion
    }
}
