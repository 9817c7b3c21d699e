/*
 * Exposes a histogram bitmap for binding and a command that asks the model to move to the next
 * histogram. The constructor creates a HistogramModel and registers SetHistogramImage as its
 * HistogramChanged callback, so a bitmap passed to that callback becomes HistogramImage and raises
 * change notification. The command only calls SelectNextHistogram, and any new image arrives
 * through that callback.
 */
using Common.Histogram.Models;
using Common.MVVM;
using Prism.Commands;
using System;
using System.Windows.Media.Imaging;

namespace Common.Histogram.ViewModels
{
    public class HistogramViewModel : ObservableItem
    {
        #region Private fields
        private HistogramModel _histogramModel;
        private BitmapSource _histogramImage;
        private DelegateCommand _histogramChangeCommand;
        #endregion

        #region Public properties
        public BitmapSource HistogramImage
        {
            get { return _histogramImage; }
            set
            {
                // Assigning the same instance again raises no notification.
                if (_histogramImage != value)
                {
                    _histogramImage = value;
                    RaisePropertyChanged(() => HistogramImage);
                }
            }
        }

        public DelegateCommand HistogramChangeCommand
        {
            get
            {
                // The command is created on first access and then reused, so every binding gets
                // the same instance.
                if (_histogramChangeCommand == null)
                {
                    _histogramChangeCommand = new DelegateCommand(HistogramChangeCommandExecute);
                }
                return _histogramChangeCommand;
            }
        }
        #endregion

        #region Construction
        public HistogramViewModel()
        {
            Init();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Initialize object 
        /// </summary>
        private void Init()
        {
            _histogramModel = new HistogramModel();
            // Plain assignment replaces any handler the model already held rather than adding to
            // it.
            _histogramModel.HistogramChanged = new Action<BitmapSource>(SetHistogramImage);
        }
        #endregion

        #region Private commands methods
        /// <summary>
        /// Set new histogram image
        /// </summary>
        /// <param name="image">New image</param>
        private void SetHistogramImage(BitmapSource image)
        {
            HistogramImage = image;
        }

        /// <summary>
        /// Change histogram
        /// </summary>
        private void HistogramChangeCommandExecute()
        {
            // No image is set here; an update reaches the view only through SetHistogramImage.
            _histogramModel.SelectNextHistogram();
        }
        #endregion
    }
}
