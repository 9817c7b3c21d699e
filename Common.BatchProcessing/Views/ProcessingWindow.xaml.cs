using System;
using System.Windows;
using Common.BatchProcessing.ViewModels;

namespace Common.BatchProcessing.Views
{
    /// <summary>
    /// Batch processing window; shows the current page of <see cref="BatchWindowViewModel"/>.
    /// </summary>
    public partial class ProcessingWindow : Window
    {
        public ProcessingWindow()
        {
            InitializeComponent();
            Closed += OnClosed;
        }

        /// <summary>
        /// Closing the window by its frame ends the batch the same way as the close command, so
        /// the batch can be opened again. It runs after the window is gone, so a close that the
        /// batch itself made only finds nothing left to close.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            var viewModel = DataContext as BatchWindowViewModel;
            if (viewModel != null)
            {
                Dispatcher.BeginInvoke(new Action(() => viewModel.CloseCommand.Execute()));
            }
        }
    }
}
