/*
 * Hosts a HandViewModel as its DataContext; both constructors go through LoadDataContext, which
 * creates a default view model when given null.
 */
using Common.Hand.ViewModels;
using System.Windows.Controls;

namespace Common.Hand.Views
{
    /// <summary>
    /// Логика взаимодействия для HandView.xaml
    /// </summary>
    public partial class HandView : UserControl
    {
        private HandViewModel _handViewModel;

        public HandView()
        {
            InitializeComponent();

            LoadDataContext(null);
        }

        public HandView(HandViewModel handViewModel)
        {
            InitializeComponent();

            LoadDataContext(handViewModel);
        }

        /// <summary>
        /// Replacing the view model calls nothing on the previous one; it is simply dropped.
        /// </summary>
        public void LoadDataContext(HandViewModel handViewModel)
        {
            _handViewModel = handViewModel ?? new HandViewModel();

            DataContext = _handViewModel;
        }
    }
}
