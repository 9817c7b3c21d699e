/*
 * Drives the batch dialog as a single-window wizard: ShowBatch creates the window and its
 * BatchWindowViewModel, and NavgateTo swaps the page view model held in CurrentViewModel. Each
 * page gets NavgateTo as its callback, so a page moves the wizard by naming a BatchNavigationEnum
 * step and passing the shared BatchData along. Page view models are cached in fields and reused
 * until CloseBatch clears them; CloseBatch also lets ShowBatch open a new window.
 */
using System.Windows;
using Common.Plugin;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.ViewModels;
using Common.BatchProcessing.Views;
using Common.BatchProcessing.Enums;

namespace Common.BatchProcessing.Models
{
    public class NavigationModel
    {
        #region Fields

        /// <summary>
        /// Cached page view models; null means the page is built fresh on its next visit.
        /// </summary>
        private LoadImagesViewModel _loadImagesViewModel;
        private SettingsViewModel _settingsViewModel;
        private ProcessingViewModel _processingViewModel;
        private BatchWindowViewModel _batchViewModel;
        private ProcessingWindow _window;
        private BatchErrorViewModel _errorViewModel;
        private BatchFinishViewModel _finishViewModel;
        private ErrorListViewModel _errorListViewModel;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Show batch window
        /// </summary>
        public void ShowBatch()
        {
            // Requires only one instance of batch
            if (_window != null)
            {
                return;
            }

            _batchViewModel = new BatchWindowViewModel();
            _window = new ProcessingWindow()
            {
                DataContext = _batchViewModel
            };

            // Create base batch data
            var data = new BatchData();

            // The first page is set before ShowDialog, which blocks until the window closes, so
            // the window opens with content.
            NavgateTo(BatchNavigationEnum.Load, data);
            _window.Owner = Application.Current.MainWindow;
            _window.ShowDialog();
        }

        /// <summary>
        /// Check permition for batch
        /// </summary>
        /// <returns></returns>
        public bool CanShowBatch()
        {
            // Unavailable in plugin mode or without the Batch permission.
            return !PluginManager.Instance.IsPluginMode && ApplicationHelper.Instance.IsEnabled(PermissionEnum.Batch);
        }

        public void CloseBatch()
        {
            // Dropping every cached page makes a later ShowBatch start from new view models.
            // Closing the modal window also returns control from the ShowDialog call in ShowBatch.
            _errorViewModel = null;
            _finishViewModel = null;
            _errorListViewModel = null;
            _loadImagesViewModel = null;
            _processingViewModel = null;
            _settingsViewModel = null;

            if (_window != null)
            {
                _window.Close();
            }

            // Clearing _window lets the single-instance check in ShowBatch allow a new window.
            _window = null;
            _batchViewModel = null;
        }

        #region  Private methods

        /// <summary>
        /// Handed to every page as its navigation callback; an unknown step throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void NavgateTo(BatchNavigationEnum view, BatchData data)
        {
            switch (view)
            {
                case BatchNavigationEnum.Load:
                    NavigateToLoad(data);
                    break;

                case BatchNavigationEnum.Processing:
                    NavigateToProcessing(data);
                    break;

                case BatchNavigationEnum.Settings:
                    NavigateToSettings(data);
                    break;

                case BatchNavigationEnum.Error:
                    NavigateToError(data);
                    break;

                case BatchNavigationEnum.ErrorList:
                    NavigateToErrorList(data);
                    break;

                case BatchNavigationEnum.Finish:
                    NavgateToFinish(data);
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException(nameof(view));
            }
        }

        private void NavigateToLoad(BatchData data)
        {
            _batchViewModel.Title = "Load images to Batch".Translate();

            // The page is created once with its handler subscribed. A later visit passes the new
            // data through OnNavigateTo, so the handler is never added twice.
            if (_loadImagesViewModel == null)
            {
                _loadImagesViewModel = new LoadImagesViewModel(data);
                _loadImagesViewModel.NavgateTo += NavgateTo;
            }
            else
            {
                _loadImagesViewModel.OnNavigateTo(data);
            }

            _batchViewModel.CurrentViewModel = _loadImagesViewModel;
        }

        private void NavigateToSettings(BatchData data)
        {
            _batchViewModel.Title = "Batch Settings".Translate();

            if (_settingsViewModel == null)
            {
                _settingsViewModel = new SettingsViewModel(data);
                _settingsViewModel.NavgateTo += NavgateTo;
            }
            else
            {
                _settingsViewModel.OnNavigateTo(data);
            }

            _batchViewModel.CurrentViewModel = _settingsViewModel;
        }

        private void NavigateToProcessing(BatchData data)
        {
            _batchViewModel.Title = "Batch Processing".Translate();

            // The settings and load pages are discarded when processing starts, so going back to
            // them builds new instances from the data passed at that time.
            _settingsViewModel = null;
            _loadImagesViewModel = null;

            if (_processingViewModel == null)
            {
                _processingViewModel = new ProcessingViewModel(data);
                _processingViewModel.NavgateTo += NavgateTo;
            }
            else
            {
                _processingViewModel.OnNavigateTo(data);
            }

            _batchViewModel.CurrentViewModel = _processingViewModel;
            // Processing starts as soon as the page is shown, on every visit.
            _processingViewModel.StartProcessing();
        }

        private void NavigateToError(BatchData data)
        {
            // The error, finish and error-list pages are cached without an OnNavigateTo call, so a
            // later visit shows the page built from its first visit's data. The title stays as the
            // previous page set it.
            _batchViewModel.CurrentViewModel = _errorViewModel ?? (_errorViewModel = new BatchErrorViewModel(data));
            // Assigned rather than added with +=, so each visit replaces the callback instead of
            // stacking it.
            _batchViewModel.CurrentViewModel.NavgateTo = NavgateTo;
        }

        private void NavgateToFinish(BatchData data)
        {
            _batchViewModel.CurrentViewModel = _finishViewModel ?? (_finishViewModel = new BatchFinishViewModel(data));
            _batchViewModel.CurrentViewModel.NavgateTo = NavgateTo;
        }

        private void NavigateToErrorList(BatchData data)
        {
            _batchViewModel.CurrentViewModel = _errorListViewModel ?? (_errorListViewModel = new ErrorListViewModel(data));
            _batchViewModel.CurrentViewModel.NavgateTo = NavgateTo;
        }

        #endregion  Private methods

        #endregion Methods
    }
}
