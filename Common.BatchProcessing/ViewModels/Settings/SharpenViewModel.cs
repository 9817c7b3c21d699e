/*
 * Exposes the sharpen type of a SharpenSettings object for binding; the setter writes through to
 * that object and raises change notification. Init must supply the settings before Sharpen is read
 * or written, and it returns the instance so it can be chained after the constructor.
 */
using Common.Infrastructure.DataModels.Export.Enums;
using Common.BatchProcessing.DataModels;
using Common.MVVM;

namespace Common.BatchProcessing.ViewModels.Settings
{
    public class SharpenViewModel : ObservableItem
    {
        #region Fields

        private SharpenSettings _settings;

        #endregion Fields

        #region Constructors

        public SharpenViewModel()
        {
        }

        #endregion Constructors

        #region Properties

        public SharpenTypes Sharpen
        {
            get { return _settings.SharpenType; }
            set
            {
                _settings.SharpenType = value;
                RaisePropertyChanged(() => Sharpen);
            }
        }

        #endregion Properties

        #region Methods

        public SharpenViewModel Init(SharpenSettings settings)
        {
            _settings = settings;
            // Raised so bound controls pick up the value from the new settings.
            RaisePropertyChanged(() => Sharpen);
            return this;
        }

        #endregion Methods
    }
}
