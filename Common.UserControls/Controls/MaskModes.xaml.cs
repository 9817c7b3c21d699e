/*
 * Presents the mask modes that the current permissions allow as combo-box items and keeps the
 * selection in step with navigation. The constructor builds the item list, binds it and hooks
 * selection changes. Setting CurrentMode moves the selection to the matching item, and a later
 * selection change calls MaskModesManager to navigate to the chosen view. Items are told apart by
 * their translated names, so the same strings serve as labels and as match keys. The item list and
 * the flag that gates navigation are static, so every instance shares them and each new instance
 * replaces the list.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Common.UserControls.Controls
{
    /// <summary>
    /// Interaction logic for MaskModes.xaml
    /// </summary>
    public partial class MaskModes : UserControl
    {
        private const string brushIconPath = "pack://application:,,,/Resources/brush@2x.png";
        private const string brushIconPathOn = "pack://application:,,,/Resources/brush_on@2x.png";

        private const string gradientIconPath = "pack://application:,,,/Resources/gradient@2x.png";
        private const string gradientIconPathOn = "pack://application:,,,/Resources/gradient_on@2x.png";

        private const string radialIconPath = "pack://application:,,,/Resources/radial@2x.png";
        private const string radialIconPathOn = "pack://application:,,,/Resources/radial_on@2x.png";

        private const string luminosityIconPath = "pack://application:,,,/Resources/luminosity@2x.png";
        private const string luminosityIconPathOn = "pack://application:,,,/Resources/luminosity@2x.png";

        /// <summary>
        /// Translated once when the type initializes. These strings are shown in the combo box and
        /// also compared in both handlers, so a mode is found only when its name matches exactly.
        /// </summary>
        private static string brush = "Brush".Translate();
        private static string gradient = "Gradient Mask".Translate();
        private static string radial = "Radial Mask".Translate();
        private static string luminosity = "Luminosity Mask".Translate();

        /// <summary>
        /// Rebuilt by every constructor. The CurrentMode callback looks up indexes in it, whichever
        /// instance raised the change.
        /// </summary>
        private static List<MaskModeComboboxItem> _newModeList;
        /// <summary>
        /// Set after the property callback moves the selection, and cleared at the end of every
        /// SelectionChanged handling. Only a selection change seen while it is true triggers
        /// navigation.
        /// </summary>
        private static bool _isChangedByCurrentModeProperty;

        /// <summary>
        /// Identifies the DependencyProperty.
        /// </summary>
        public static DependencyProperty CurrentModeProperty = DependencyProperty.Register("CurrentMode", typeof(NavigationToViewEnum?),
            typeof(MaskModes), new PropertyMetadata(null, CurrentModePropertyChanged));

        /// <summary>
        /// Maps the new mode to the index of the item with the same translated name. FindIndex
        /// gives -1 when that mode was not added to the list, which clears the selection. Modes
        /// other than the three listed here leave the selection as it is.
        /// </summary>
        private static void CurrentModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cmbox = (d as MaskModes).ModeComboBox;

            // A null mode keeps the current selection and leaves the flag untouched.
            if (e.NewValue == null)
            {
                return;
            }

            if (e.NewValue is NavigationToViewEnum mode)
            {
                switch (mode)
                {
                    case NavigationToViewEnum.BrushView:
                        cmbox.SelectedIndex = _newModeList.FindIndex(p => p.ModeName == MaskModes.brush);
                        // Assigned after SelectedIndex, so the SelectionChanged that this
                        // assignment raises still sees false and does not navigate. The flag then
                        // arms navigation for the next selection change.
                        _isChangedByCurrentModeProperty = true;
                        break;

                    case NavigationToViewEnum.GradientView:
                        cmbox.SelectedIndex = _newModeList.FindIndex(p => p.ModeName == MaskModes.gradient);
                        _isChangedByCurrentModeProperty = true;
                        break;

                    case NavigationToViewEnum.RadialView:
                        cmbox.SelectedIndex = _newModeList.FindIndex(p => p.ModeName == MaskModes.radial);
                        _isChangedByCurrentModeProperty = true;
                        break;
                }
            }
        }

        public NavigationToViewEnum? CurrentMode
        {
            get { return (NavigationToViewEnum?)GetValue(CurrentModeProperty); }
            set { SetValue(CurrentModeProperty, value); }
        }

        public static readonly DependencyProperty ComboboxBackgroundProperty =
                    DependencyProperty.Register("ComboboxBackground", typeof(System.Windows.Media.SolidColorBrush), typeof(MaskModes));

        public System.Windows.Media.SolidColorBrush ComboboxBackground
        {
            get { return (System.Windows.Media.SolidColorBrush)GetValue(ComboboxBackgroundProperty); }
            set { SetValue(ComboboxBackgroundProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaskModes"/> class.
        /// </summary>
        public MaskModes()
        {
            InitializeComponent();

            Init();
        }

        private void Init()
        {
            // Brush is always offered, and each other mode is added only when its permission is
            // enabled, so list order and indexes depend on the permissions. For example, with only
            // the radial permission enabled the list is brush, radial, and radial sits at index 1.
            _newModeList = new List<MaskModeComboboxItem>()
            {
                new MaskModeComboboxItem() {ModeName = brush, ModeIconPath = brushIconPath, ModeIconPathOn= brushIconPathOn },
            };

            if(ApplicationHelper.Instance.IsEnabled(PermissionEnum.GradientMask))
            {
                _newModeList.Add(new MaskModeComboboxItem() { ModeName = gradient, ModeIconPath = gradientIconPath, ModeIconPathOn = gradientIconPathOn });
            }

            if(ApplicationHelper.Instance.IsEnabled(PermissionEnum.RadialMask))
            {
                _newModeList.Add(new MaskModeComboboxItem() { ModeName = radial, ModeIconPath = radialIconPath, ModeIconPathOn = radialIconPathOn });
            }

            if(ApplicationHelper.Instance.IsEnabled(PermissionEnum.LumisoityMask))
            {
                _newModeList.Add(new MaskModeComboboxItem() { ModeName = luminosity, ModeIconPath = luminosityIconPath, ModeIconPathOn = luminosityIconPathOn });
            }
            

            ModeComboBox.ItemsSource = _newModeList;
            ModeComboBox.SelectionChanged += OnModeComboBoxSelectionChanged;
        }

        private void OnModeComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Navigates only when the flag is set and a mask item is selected, then picks the
            // target view by comparing the item's name with the translated strings.
            if (_isChangedByCurrentModeProperty && (sender as ComboBox).SelectedItem is MaskModeComboboxItem)
            {
                var newMode = (sender as ComboBox).SelectedItem as MaskModeComboboxItem;

                if (newMode.ModeName == brush)
                {
                    MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.BrushView);
                }
                else if (newMode.ModeName == gradient)
                {
                    MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.GradientView);
                }
                else if (newMode.ModeName == radial)
                {
                    MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.RadialView);
                }
                else if(newMode.ModeName == luminosity)
                {
                    MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.LumisosityView);
                }
            }

            // Cleared in every case, so one arming by the property callback allows at most one
            // navigation.
            _isChangedByCurrentModeProperty = false;
        }
    }
}
