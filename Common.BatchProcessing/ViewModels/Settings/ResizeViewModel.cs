/*
 * Exposes one ResizeSettings object to the resize view. Every property except ResizeTypes reads
 * and writes that object directly, so the view model keeps no values of its own. Init must run
 * before those properties are read or set. It then raises change notifications so that bound
 * controls reread the values from the newly given settings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.BatchProcessing.DataModels;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Export.Models;
using Common.MVVM;

namespace Common.BatchProcessing.ViewModels.Settings
{
    /// <summary>
    /// View model for settings view which contains the resize settings
    /// </summary>
    public class ResizeViewModel : ObservableItem
    {
        /// <summary>
        /// Set only by Init. SelectedResizeType, Width, Height and IsSuppressEnlarge all go through
        /// it.
        /// </summary>
        private ResizeSettings _settings;
        private ObservableCollection<KeyValuePair<ResizeTypes, string>> _resizeTypes;

        public ResizeViewModel()
        {
            // The type list is filled at construction, independently of Init, so the selector has
            // its entries before any settings arrive.
            ResizeTypes = DataModelsToObservables.GetResizeTypes();
        }

        public ObservableCollection<KeyValuePair<ResizeTypes, string>> ResizeTypes
        {
            get { return _resizeTypes; }
            set
            {
                _resizeTypes = value;
                RaisePropertyChanged(() => ResizeTypes);
            }
        }

        public ResizeTypes SelectedResizeType
        {
            get { return _settings.ResizeType; }
            set
            {
                // Writes into the ResizeSettings instance given to Init.
                _settings.ResizeType = value;
                RaisePropertyChanged(() => SelectedResizeType);
            }
        }

        public int Width
        {
            get { return _settings.Width; }
            // There is no equality check here. Every set writes through and raises
            // PropertyChanged, even when the value is unchanged.
            set
            {
                _settings.Width = value;
                RaisePropertyChanged(() => Width);
            }
        }

        public int Height
        {
            get { return _settings.Height; }
            set
            {
                _settings.Height = value;
                RaisePropertyChanged(() => Height);
            }
        }

        public bool IsSuppressEnlarge
        {
            get { return _settings.IsSuppressEnlarge; }
            set
            {
                _settings.IsSuppressEnlarge = value;
                RaisePropertyChanged(() => IsSuppressEnlarge);
            }
        }

        /// <summary>
        /// Returns this so creation and initialisation can be chained. Replacing the field raises
        /// nothing by itself, which is why the four notifications follow.
        /// </summary>
        public ResizeViewModel Init(ResizeSettings settings)
        {
            _settings = settings;
            RaisePropertyChanged(() => SelectedResizeType);
            RaisePropertyChanged(() => Width);
            RaisePropertyChanged(() => Height);
            RaisePropertyChanged(() => IsSuppressEnlarge);
            return this;
        }
    }
}
