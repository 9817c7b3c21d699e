using System.Windows.Media.Imaging;
using Aurora.Filters.Models;
using Common.MVVM;
using Prism.Commands;

namespace Aurora.Filters.ViewModels
{
    /// <summary>
    /// Base of the filter panels. Each panel hands its model out through GetModel; this class
    /// exposes the state every panel shares (name, enabled, changed, expanded, mask preview) and
    /// the reset and select commands, read from that model when asked.
    /// </summary>
    public abstract class BaseFilterViewModel : ObservableItem
    {
        private bool _isShowFilter = true;
        private BitmapSource _imageMask;
        private DelegateCommand _resetCommand;
        private DelegateCommand _selectCommand;

        public abstract FilterModel GetModel();

        public string Name
        {
            get { return GetModel().Name; }
        }

        /// <summary>
        /// Setting it sends the new state to the filters group; the model follows once the
        /// updated filter comes back.
        /// </summary>
        public bool IsFilterEnabled
        {
            get { return GetModel().IsFilterEnabled; }
            set
            {
                if (GetModel().IsFilterEnabled != value)
                {
                    GetModel().UpdateEnabled(value);
                }
            }
        }

        public bool IsFilterChanged
        {
            get { return GetModel().IsFilterChanged(); }
        }

        public bool IsShowFilter
        {
            get { return _isShowFilter; }
            set
            {
                if (_isShowFilter != value)
                {
                    _isShowFilter = value;
                    RaisePropertyChanged(() => IsShowFilter);
                }
            }
        }

        public BitmapSource ImageMask
        {
            get { return _imageMask; }
            set
            {
                if (_imageMask != value)
                {
                    _imageMask = value;
                    RaisePropertyChanged(() => ImageMask);
                }
            }
        }

        public DelegateCommand ResetCommand
        {
            get { return _resetCommand ?? (_resetCommand = new DelegateCommand(ResetCommandExecute)); }
        }

        public DelegateCommand SelectCommand
        {
            get { return _selectCommand ?? (_selectCommand = new DelegateCommand(SelectCommandExecute)); }
        }

        public void SetIsShowFilter(bool isShow)
        {
            IsShowFilter = isShow;
        }

        /// <summary>
        /// Called after the model took a new DTO, an effect value or a mask: the shared state is
        /// read again.
        /// </summary>
        public void UpdateFilter()
        {
            RaisePropertyChanged(() => IsFilterEnabled);
            RaisePropertyChanged(() => IsFilterChanged);
        }

        /// <summary>
        /// Expanded data the group holds for this filter under the key, e.g. the choices of a
        /// drop-down; null when there is none.
        /// </summary>
        protected object GetExpandedEffectData(string key)
        {
            return GetModel().GetExpandedFilterData(key);
        }

        private void ResetCommandExecute()
        {
            GetModel().Reset();
            UpdateFilter();
        }

        private void SelectCommandExecute()
        {
            GetModel().SetSelected();
        }
    }
}
