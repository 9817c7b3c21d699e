/*
 * Hosts the tools panel with a ToolsViewModel as its data context and passes each change of
 * IsToolsBesidesCropEnabled on to that view model.
 */
using Common.UserControls.Controls.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Common.UserControls.Controls
{
    /// <summary>
    /// Логика взаимодействия для ToolsView.xaml
    /// </summary>
    public partial class ToolsView : UserControl
    {
        /// <summary>
        /// Defaults to true. The callback runs only when the value actually changes, so the view
        /// model is not told about the default at construction.
        /// </summary>
        public static readonly DependencyProperty IsToolsBesidesCropEnabledProperty =
            DependencyProperty.Register("IsToolsBesidesCropEnabled", typeof(bool), typeof(ToolsView),
            new UIPropertyMetadata(true, OnToolsBesidesCropEnabledChanged));


        public ToolsView()
        {
            InitializeComponent();

            ViewModel = new ToolsViewModel();
        }

        public bool IsToolsBesidesCropEnabled
        {
            get => (bool)GetValue(IsToolsBesidesCropEnabledProperty);
            set => SetValue(IsToolsBesidesCropEnabledProperty, value);
        }

        /// <summary>
        /// Reads and writes DataContext, so if the data context is replaced with another type this
        /// returns null.
        /// </summary>
        public ToolsViewModel ViewModel
        {
            get => DataContext as ToolsViewModel;
            set => DataContext = value;
        }

        private static void OnToolsBesidesCropEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ToolsView target))
            {
                return;
            }
            var newCropEnabledValue = (bool)(e.NewValue ?? false);

            // Passes the new value to the view model, which applies it to the tools other than
            // crop.
            target.ViewModel.SetToolsBesidesCropEnabledValue(newCropEnabledValue);
        }
    }
}
