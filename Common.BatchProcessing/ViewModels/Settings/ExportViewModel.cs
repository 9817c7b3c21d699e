/*
 * Exposes an ExportSettings object to a bound view. It offers option lists for file format, color
 * space, color depth and compression, and Selected properties that read and write straight through
 * to the settings. The parameterless constructor only fills the option lists. Init(ExportSettings)
 * must then attach the settings before any Selected property or Quality is read or set, since
 * those go through the settings field. Choosing a format, either through SelectedFormat or Init,
 * runs SetFormat, which switches three visibility flags so the view shows only the controls that
 * apply to that format.
 */
using Common.BatchProcessing.DataModels;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Export.Models;
using Common.MVVM;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Common.BatchProcessing.ViewModels.Settings
{
    public class ExportViewModel : ObservableItem
    {
        /// <summary>
        /// Backing store for every Selected property and Quality; it stays null until
        /// Init(ExportSettings) assigns it.
        /// </summary>
        private ExportSettings _settings;
        private ObservableCollection<KeyValuePair<FileFormats, string>> _formats;
        private ObservableCollection<KeyValuePair<ColorSpaces, string>> _colorSpaces;
        private ObservableCollection<KeyValuePair<ColorDepths, string>> _colorDepths;
        private ObservableCollection<KeyValuePair<CompressionTypes, string>> _compressionTypes;
        private FileFormats _selectedFormat;
        private ColorSpaces _selectedColorSpace;
        private ColorDepths _selectedColorDepth;
        private CompressionTypes _selectedCompressionType;
        private double _quality;
        private bool _isQualityVisible;
        private bool _isColorDepthVisible;
        private bool _isCompressionVisible;

        public ExportViewModel()
        {
            Init();
        }

        public ObservableCollection<KeyValuePair<FileFormats, string>> Formats
        {
            get { return _formats; }
            set
            {
                _formats = value;
                RaisePropertyChanged(() => Formats);
            }
        }

        /// <summary>
        /// The getter reads the format from the attached settings rather than a field. The setter
        /// stores the format first and then recomputes the visibility flags, so any flag change
        /// notifications are raised before SelectedFormat's own.
        /// </summary>
        public FileFormats SelectedFormat
        {
            get { return _settings.FileFormat; }
            set
            {
                _settings.FileFormat = value;
                SetFormat(_settings.FileFormat);
                RaisePropertyChanged(() => SelectedFormat);
            }
        }

        public ObservableCollection<KeyValuePair<ColorSpaces, string>> ColorSpaces
        {
            get { return _colorSpaces; }
            set
            {
                _colorSpaces = value;
                RaisePropertyChanged(() => ColorSpaces);
            }
        }

        public ColorSpaces SelectedColorSpace
        {
            get { return _settings.ColorSpace; }
            set
            {
                _settings.ColorSpace = value;
                RaisePropertyChanged(() => SelectedColorSpace);
            }
        }

        public ObservableCollection<KeyValuePair<ColorDepths, string>> ColorDepths
        {
            get { return _colorDepths; }
            set
            {
                _colorDepths = value;
                RaisePropertyChanged(() => ColorDepths);
            }
        }

        public ColorDepths SelectedColorDepth
        {
            get { return _settings.ColorDepth; }
            set
            {
                _settings.ColorDepth = value;
                RaisePropertyChanged(() => SelectedColorDepth);
            }
        }

        public ObservableCollection<KeyValuePair<CompressionTypes, string>> CompressionTypes
        {
            get { return _compressionTypes; }
            set
            {
                _compressionTypes = value;
                RaisePropertyChanged(() => CompressionTypes);
            }
        }

        public CompressionTypes SelectedCompressionType
        {
            get { return _settings.CompressionType; }
            set
            {
                _settings.CompressionType = value;
                RaisePropertyChanged(() => SelectedCompressionType);
            }
        }

        /// <summary>
        /// Exposed as int: the getter casts the stored settings quality to int and the setter
        /// writes the int back into the settings.
        /// </summary>
        public int Quality
        {
            get { return (int)_settings.Quality; }
            set
            {
                _settings.Quality = value;
                RaisePropertyChanged(() => Quality);
            }
        }

        /// <summary>
        /// Raises a notification only when the value actually changes, so SetFormat can reassign
        /// the flag on every format change without redundant updates.
        /// </summary>
        public bool IsQualityVisible
        {
            get { return _isQualityVisible; }
            set
            {
                if (_isQualityVisible != value)
                {
                    _isQualityVisible = value;
                    RaisePropertyChanged(() => IsQualityVisible);
                }
            }
        }

        public bool IsColorDepthVisible
        {
            get { return _isColorDepthVisible; }
            set
            {
                if (_isColorDepthVisible != value)
                {
                    _isColorDepthVisible = value;
                    RaisePropertyChanged(() => IsColorDepthVisible);
                }
            }
        }

        public bool IsCompressionVisible
        {
            get { return _isCompressionVisible; }
            set
            {
                if (_isCompressionVisible != value)
                {
                    _isCompressionVisible = value;
                    RaisePropertyChanged(() => IsCompressionVisible);
                }
            }
        }

        /// <summary>
        /// Attaches the settings and derives the visibility flags from the format they already
        /// hold. It then raises notifications for all five settings-backed properties, because
        /// every one of them now reads from a different object. It returns this so a caller can
        /// create and initialize the view model in one expression.
        /// </summary>
        public ExportViewModel Init(ExportSettings settings)
        {
            _settings = settings;
            SetFormat(_settings.FileFormat);

            RaisePropertyChanged(() => SelectedColorDepth);
            RaisePropertyChanged(() => SelectedColorSpace);
            RaisePropertyChanged(() => SelectedCompressionType);
            RaisePropertyChanged(() => SelectedFormat);
            RaisePropertyChanged(() => Quality);

            return this;
        }

        /// <summary>
        /// Fills the four option lists at construction through their property setters, so each
        /// assignment also raises a change notification.
        /// </summary>
        private void Init()
        {
            ColorSpaces = DataModelsToObservables.GetColorSpaces();
            ColorDepths = DataModelsToObservables.GetColorDepths();
            CompressionTypes = DataModelsToObservables.GetCompressionTypes();
            Formats = DataModelsToObservables.GetFileFormats();
        }

        /// <summary>
        /// Maps a format to the controls that apply to it. JPEG2000 hides quality and shows color
        /// depth and compression. TIFF or JPEG shows only quality. PNG and any unlisted format hide
        /// all three.
        /// </summary>
        public void SetFormat(FileFormats fileFormat)
        {
            switch (fileFormat)
            {
                case FileFormats.TIFF:
                case FileFormats.JPEG:
                    SetValues(true, false, false);
                    break;

                case FileFormats.PNG:
                    SetValues(false, false, false);
                    break;

                case FileFormats.JPEG2000:
                    SetValues(false, true, true);
                    break;

                default:
                    SetValues(false, false, false);
                    break;
            }
        }

        /// <summary>
        /// Assigns the three flags in a fixed order through their setters, and each setter notifies
        /// only if its value differs from the current one.
        /// </summary>
        private void SetValues(bool isQualityVisible, bool isColorDepthVisible, bool isCompressionVisible)
        {
            IsQualityVisible = isQualityVisible;
            IsColorDepthVisible = isColorDepthVisible;
            IsCompressionVisible = isCompressionVisible;
        }
    }
}
