/*
 * Code-behind for the HDR selection view, which builds its XAML content and then assigns a new
 * HDRSelectViewModel as its data context.
 */
namespace Aurora.HDRSelectDialog.Views
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using Common.Localizer.Helpers;
    using Common.MessageDialog;
    using Common.MVVM.DataModels;
    using ViewModels;


    /// <summary>
    /// Interaction logic for HDRSelectView.xaml
    /// </summary>
    public partial class HDRSelectView : UserControl
    {
        public HDRSelectView()
        {
            this.InitializeComponent();
            this.LoadDataContext();
        }


        #region Private Methods
        private void LoadDataContext()
        {
            // Each view instance gets its own view model, whose constructor creates its own
            // HDRSelectModel.
            this.DataContext = new HDRSelectViewModel();
        }
        #endregion
    }
}
