/*
 * Drives a brush button with a popup list of mask modes for the layer whose ID is IdLayout. It
 * keeps the button's checked state, the popup and IsModeSelected in step with the selected layer
 * and the application's current navigation module. Three inputs feed this state: SelectedLayout
 * changes go through CheckSelected, NavigationToModuleEvent messages go through
 * OnNavigationToModuleEvent, and IsBrushButtonChecked changes go through CheckMode, which either
 * opens the popup or selects this layer's current mask mode. Picking a list item runs its command
 * with the DataContext and closes the popup. The helpers write dependency properties whose
 * callbacks re-enter these methods, so the order of mode, button and _selectedLayout updates
 * matters.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Common.UserControls.Controls
{
    /// <summary>
    /// Логика взаимодействия для AuroraBrushPopupMenu.xaml
    /// </summary>
    public partial class AuroraBrushPopupMenu : UserControl
    {
        #region Fields

        /// <summary>
        /// Taken from the shared EventContainer in the constructor and used only by Init to
        /// subscribe to navigation events.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Last layout passed to CheckSelected. ChangeSelect reads it to skip reselecting this
        /// control's own layer, so it must be set before any button change that re-enters
        /// CheckMode.
        /// </summary>
        private ILayout _selectedLayout;

        #endregion

        #region Constructors

        public AuroraBrushPopupMenu()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            InitializeComponent();
            Init();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Every change runs CheckSelected, which compares the new layout's ID with IdLayout.
        /// </summary>
        public ILayout SelectedLayout
        {
            get { return (ILayout)GetValue(SelectedLayoutProperty); }
            set { SetValue(SelectedLayoutProperty, value); }
        }

        public static readonly DependencyProperty SelectedLayoutProperty =
            DependencyProperty.Register(nameof(SelectedLayout), typeof(ILayout), typeof(AuroraBrushPopupMenu),
                new PropertyMetadata(OnSelectedLayoutChanged));

        /// <summary>
        /// Run with the DataContext before each mode change from the popup list and from
        /// ChangeSelect. A null command is skipped.
        /// </summary>
        public DelegateCommand<object> ChangeSelectCommand
        {
            get { return (DelegateCommand<object>)GetValue(ChangeSelectCommandProperty); }
            set { SetValue(ChangeSelectCommandProperty, value); }
        }

        public static readonly DependencyProperty ChangeSelectCommandProperty =
            DependencyProperty.Register(nameof(ChangeSelectCommand), typeof(DelegateCommand<object>), typeof(AuroraBrushPopupMenu),
                new PropertyMetadata(null));
        
        public bool IsBrushButtonEnable
        {
            get { return (bool)GetValue(IsBrushButtonEnableProperty); }
            set { SetValue(IsBrushButtonEnableProperty, value); }
        }

        public static readonly DependencyProperty IsBrushButtonEnableProperty =
            DependencyProperty.Register(nameof(IsBrushButtonEnable), typeof(bool), typeof(AuroraBrushPopupMenu),
                new PropertyMetadata(true));

        public bool IsButtonVisible
        {
            get { return (bool)GetValue(IsButtonVisibleProperty); }
            set { SetValue(IsButtonVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsButtonVisibleProperty =
            DependencyProperty.Register(nameof(IsButtonVisible), typeof(bool), typeof(AuroraBrushPopupMenu),
                new PropertyMetadata(true));

        /// <summary>
        /// ID of the layer this control belongs to. It defaults to 0, is compared with ILayout.ID
        /// and is passed to SetLuminocityMask.
        /// </summary>
        public uint IdLayout
        {
            get { return (uint)GetValue(IdLayoutProperty); }
            set { SetValue(IdLayoutProperty, value); }
        }

        public static readonly DependencyProperty IdLayoutProperty =
            DependencyProperty.Register(nameof(IdLayout), typeof(uint), typeof(AuroraBrushPopupMenu),
                new PropertyMetadata((uint)0));

        /// <summary>
        /// Written only through SetModeSelected. If it is true when the button is unchecked while a
        /// mask module is current, CheckMode navigates to RetouchBrush.
        /// </summary>
        public bool IsModeSelected
        {
            get { return (bool)GetValue(IsModeSelectedProperty); }
            set { SetValue(IsModeSelectedProperty, value); }
        }

        public static readonly DependencyProperty IsModeSelectedProperty =
            DependencyProperty.Register(nameof(IsModeSelected), typeof(bool), typeof(AuroraBrushPopupMenu),
                new PropertyMetadata(false));

        /// <summary>
        /// Private list of menu items, rebuilt by BrushPopupMenuLoaded on each Loaded event.
        /// </summary>
        private static readonly DependencyProperty PopupMenuListProperty =
            DependencyProperty.Register(nameof(PopupMenuList), typeof(ObservableCollection<LuminarPopupMenuItem>),
                typeof(AuroraBrushPopupMenu), new UIPropertyMetadata(null));

        private ObservableCollection<LuminarPopupMenuItem> PopupMenuList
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
        /// Every change, including the writes from ShowPopup, HidePopup and
        /// ListBoxSelectionChanged, runs CheckButtonState.
        /// </summary>
        public static readonly DependencyProperty IsPopupOpenProperty =
            DependencyProperty.Register(nameof(IsPopupOpen),typeof(bool), typeof(AuroraBrushPopupMenu),
                new PropertyMetadata(false, OnIsPopupOpenChanged));

        public bool IsPopupOpen
        {
            get { return (bool)GetValue(IsPopupOpenProperty); }
            set { SetValue(IsPopupOpenProperty, value); }
        }

        /// <summary>
        /// No default is given, so it starts false. Every change runs CheckMode, including the
        /// writes made by CheckedButton and UncheckedButton.
        /// </summary>
        private static readonly DependencyProperty IsBrushButtonCheckedProperty = DependencyProperty.Register("IsBrushButtonChecked",
            typeof(bool), typeof(AuroraBrushPopupMenu), new PropertyMetadata(OnIsBrushButtonCheckedChanged));

        public bool IsBrushButtonChecked
        {
            get { return (bool)GetValue(IsBrushButtonCheckedProperty); }
            set { SetValue(IsBrushButtonCheckedProperty, value); }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Метод для обработки события изменения выбора в списке команд.
        /// </summary>
        /// <param name="sender">Отправитель события.</param>
        /// <param name="e">Аргументы события.</param>
        private void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marking the event handled stops it bubbling further. A null selection comes from
            // CheckButtonState clearing the list after the popup closes and is ignored.
            e.Handled = true;
            if (PopupMenuListCommand.SelectedItem == null)
            {
                return;
            }

            if (PopupMenuListCommand.SelectedItem is LuminarPopupMenuItem popupMenuItem)
            {
                // After the command runs, closing the popup triggers CheckButtonState. That clears
                // the selection so the same item can be picked again, and it unchecks the button
                // if no mask module is current afterwards.
                popupMenuItem.Command?.Execute(DataContext);
                SetValue(IsPopupOpenProperty, false);
            }
        }

        /// <summary>
        /// Метод для обработки изменения состояния кнопки.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="args">Аргументы события.</param>
        private static void OnIsBrushButtonCheckedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // The static property callback only forwards to the instance whose property changed.
            if (!(sender is AuroraBrushPopupMenu menu))
            {
                return;
            }
            menu.CheckMode();
        }

        /// <summary>
        /// Метод для обработки изменения состояния поп-апа.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="args">Аргументы события.</param>
        private static void OnIsPopupOpenChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (!(sender is AuroraBrushPopupMenu menu))
            {
                return;
            }
            menu.CheckButtonState();
        }

        /// <summary>
        /// Вызывается при изменении выбранного слоя.
        /// </summary>
        /// <param name="sender">Отправитель события.</param>
        /// <param name="args">Аргументы события.</param>
        private static void OnSelectedLayoutChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (!(sender is AuroraBrushPopupMenu menu))
            {
                return;
            }
            
            menu.CheckSelected(menu.SelectedLayout);
        }

        /// <summary>
        /// Метод для проверки выбранного слоя.
        /// </summary>
        private void CheckSelected(ILayout layout)
        {
            // Stored first because CheckedButton below re-enters CheckMode. Its ChangeSelect call
            // then sees this layout's ID equal to IdLayout and returns without running
            // ChangeSelectCommand again.
            _selectedLayout = layout;
            if (layout is null || layout.ID != IdLayout)
            {
                // The mode is cleared before unchecking, so the CheckMode run triggered by
                // UncheckedButton finds IsModeSelected false and does not navigate to
                // RetouchBrush.
                SetModeSelected(false);
                UncheckedButton();
            }
            else if (layout.ID == IdLayout && IsMaskModeActive())
            {
                // A matching ID outside a mask module changes nothing, so the button keeps its
                // earlier state. Example: layout.ID 3, IdLayout 3 and current module BrushMask
                // give IsModeSelected true and a checked button.
                SetModeSelected(true);
                CheckedButton();
            }
        }

        /// <summary>
        /// Метод для обработки события изменения модуля навигации.
        /// </summary>
        /// <param name="mode">Режим навигации.</param>
        private void OnNavigationToModuleEvent(NavigationToViewEnum mode)
        {
            // Entering a mask module only marks the mode selected when the button is already
            // checked; it never checks the button itself. Any other module clears the mode and
            // then unchecks, in the same order as CheckSelected, so no RetouchBrush navigation
            // follows.
            switch (mode)
            {
                case NavigationToViewEnum.BrushMask:
                case NavigationToViewEnum.GradientMask:
                case NavigationToViewEnum.RadialMask:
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

    private void OnPopupMenuMouseMove(object sender, MouseEventArgs e)
        {
            // Mouse moves are marked handled here so they stop at this handler instead of bubbling
            // further.
            e.Handled = true;
        }

        private void Init()
        {
            // The handler runs on the UI thread. Passing false for keeping the subscriber alive
            // means the aggregator holds this control only weakly.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleEvent, ThreadOption.UIThread, false);
        }

        #region Popup menu commands

        private void Brush(object obj)
        {
            // Each menu action first runs ChangeSelectCommand with the DataContext passed by
            // ListBoxSelectionChanged, then switches the mask module.
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.BrushMask);
        }

        private void Gradient(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.GradientMask);
        }

        private void Radial(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.RadialMask);
        }

        private void Luminosity(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            // This action passes this control's IdLayout to the manager instead of a navigation
            // mode.
            MaskModesManager.Instance.SetLuminocityMask(IdLayout);
        }

        #endregion

        /// <summary>
        /// Переключает текущий режим навигации на действующий режим, если доступен.
        /// Если выбранный слой уже соответствует этому слою, ничего не делает.
        /// </summary>
        /// <param name="obj">Дополнительный объект, передаваемый в метод.</param>
        private void ChangeSelect(object obj)
        {
            // Returns early when this control's layer is already the selected one, as happens when
            // CheckSelected checked the button itself.
            if (_selectedLayout != null && _selectedLayout.ID == IdLayout)
            {
                return;
            }
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToActualMode();
        }

        #endregion

        /// <summary>
        /// Метод для проверки режима ПНШ.
        /// </summary>
        private void CheckMode()
        {
            // Unchecking closes the popup and, if this control's mode was selected while a mask
            // module is current, navigates back to RetouchBrush. Checking selects this layer in
            // the current mask mode, or opens the popup when no mask module is current so a mode
            // can be chosen.
            if (!IsBrushButtonChecked)
            {
                HidePopup();
                if (IsModeSelected && IsMaskModeActive())
                {
                    NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.RetouchBrush);
                }
            }
            else
            {
                if (IsMaskModeActive())
                {
                    ChangeSelect(this.DataContext);
                }
                else
                {
                    ShowPopup();
                }
            }
        }

        /// <summary>
        /// Метод для скрытия поп-апа.
        /// </summary>
        private void HidePopup()
        {
            SetValue(IsPopupOpenProperty, false);
        }

        /// <summary>
        /// Метод для отображения поп-апа.
        /// </summary>
        private void ShowPopup()
        {
            SetValue(IsPopupOpenProperty, true);
        }

        /// <summary>
        /// Устанавливает выбранный режим маски.
        /// </summary>
        /// <param name="isModeSelected">Флаг выбора режима маски.</param>
        private void SetModeSelected(bool isModeSelected)
        {
            // Writes only on an actual change, so an unchanged value leaves the stored property
            // untouched.
            if (IsModeSelected != isModeSelected)
            {
                SetValue(IsModeSelectedProperty, isModeSelected);
            }
        }

        /// <summary>
        /// Выделяет кнопку.
        /// </summary>
        private void CheckedButton()
        {
            // The guard writes only on a change, and each write runs CheckMode through the
            // property callback.
            if (!IsBrushButtonChecked)
            {
                SetValue(IsBrushButtonCheckedProperty, true);
            }
        }

        /// <summary>
        /// Отмена выделения кнопки.
        /// </summary>
        private void UncheckedButton()
        {
            if (IsBrushButtonChecked)
            {
                SetValue(IsBrushButtonCheckedProperty, false);
            }
        }

        /// <summary>
        /// Метод для проверки состояния кнопки.
        /// </summary>
        private void CheckButtonState()
        {
            // Nothing is done while the popup is open; only closing it updates the list and
            // button.
            if (IsPopupOpen)
            {
                return;
            }
            // Clearing the selection fires ListBoxSelectionChanged with a null item, which returns
            // at once, and lets the same item be chosen next time.
            PopupMenuListCommand.SelectedItem = null;

            // Outside a mask module, a closed popup leaves no mode in use, so the button is
            // unchecked. The CheckMode run this triggers hides the already closed popup and does
            // not navigate, because no mask module is current.
            if (!IsMaskModeActive())
            {
                UncheckedButton();
            }
        }

        /// <summary>
        /// Метод для проверки является ли текущий режим является режимом маскирования.
        /// </summary>
        private bool IsMaskModeActive()
        {
            // Only BrushMask, GradientMask and RadialMask count as mask modules here.
            var currentModule = NavigationManager.Instance.GetCurrentModule();

            switch (currentModule)
            {
                case NavigationToViewEnum.BrushMask:
                case NavigationToViewEnum.GradientMask:
                case NavigationToViewEnum.RadialMask:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Метод для загрузки поп-апа.
        /// </summary>
        private void BrushPopupMenuLoaded(object sender, RoutedEventArgs e)
        {
            // Rebuilt on every Loaded event, replacing any earlier list. The brush item is always
            // present, and gradient, radial and luminosity items follow in that order only when
            // their permission is enabled, so the list holds one to four items.
            PopupMenuList = new ObservableCollection<LuminarPopupMenuItem>
            {
                new LuminarPopupMenuItem
                {
                    Name = TranslatorExtension.Translate("Brush"),
                    Command = new DelegateCommand<object>(Brush),
                    WidthImage = 15,
                    HeightImage = 13,
                    Image = new BitmapImage(new Uri("pack://application:,,,/Resources/brush@2x.png"))
                }
            };
            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.GradientMaskEnabled))
            {
                PopupMenuList.Add(new LuminarPopupMenuItem
                {
                    Name = TranslatorExtension.Translate("Gradient Mask"),
                    Command = new DelegateCommand<object>(Gradient),
                    WidthImage = 15,
                    HeightImage = 13,
                    Image = new BitmapImage(new Uri("pack://application:,,,/Resources/gradient@2x.png"))
                });
            }
            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.RadialMaskEnabled))
            {
                PopupMenuList.Add(new LuminarPopupMenuItem
                {
                    Name = TranslatorExtension.Translate("Radial Mask"),
                    Command = new DelegateCommand<object>(Radial),
                    WidthImage = 15,
                    HeightImage = 15,
                    Image = new BitmapImage(new Uri("pack://application:,,,/Resources/radial@2x.png"))
                });
            }
            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.LuminosityMaskEnabled))
            {
                PopupMenuList.Add(new LuminarPopupMenuItem
                {
                    Name = TranslatorExtension.Translate("Luminosity Mask"),
                    Command = new DelegateCommand<object>(Luminosity),
                    WidthImage = 15,
                    HeightImage = 15,
                    Image = new BitmapImage(new Uri("pack://application:,,,/Resources/luminosity@2x.png"))
                });
            }
        }

    }
}
