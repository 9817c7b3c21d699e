/*
 * Holds every export choice the dialog shows. It holds option lists for format, resize, color
 * space, depth, compression, resolution unit and sharpening, plus the selected values, quality,
 * resolution and the target file path. File path, name and folder are not stored here; they are
 * read and written straight through to an ExportParameters object taken from ParametersModel
 * defaults. Selecting a format updates the format-dependent visibility flags, and selecting a
 * resize type forwards it to the ResizeParametersViewModel. AsExportParameters copies the
 * remaining selections and the resize width and height into that same ExportParameters object
 * before export.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.ExportDialog.Models;
using Common.MVVM;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Export.Models;

namespace Common.ExportDialog.ViewModels
{
    public class ParametersViewModel : ObservableItem
    {
        /// <summary>
        /// The original width and height seed both the resize view model and the defaults model.
        /// </summary>
        public ParametersViewModel(int originalWidth, int originalHeight)
        {
            Init(originalWidth, originalHeight);
        }

        ResizeParametersViewModel _resizeParameters;
        /// <summary>
        /// Created in Init. Its Width and Height become the exported size in AsExportParameters,
        /// and ExportDialogViewModel listens to its PropertyChanged.
        /// </summary>
        public ResizeParametersViewModel ResizeParameters
        {
            get { return _resizeParameters; }
            set
            {
                _resizeParameters = value;
                RaisePropertyChanged(() => ResizeParameters);
            }
        }

        ParametersVisibilityViewModel _parametersVisibility;
        public ParametersVisibilityViewModel ParametersVisibility
        {
            get { return _parametersVisibility; }
            set
            {
                _parametersVisibility = value;
                RaisePropertyChanged(() => ParametersVisibility);
            }
        }

        #region Properties

        /// <summary>
        /// FilePath, FileName and FileLocationPath have no fields of their own. They read and write
        /// _exportParameters, so they depend on Init having assigned it.
        /// </summary>
        public string FilePath
        {
            get { return _exportParameters.ExportFilePath; }
            set
            {
                _exportParameters.ExportFilePath = value;
                RaisePropertyChanged(() => FilePath);
            }
        }

        public string FileName
        {
            get { return _exportParameters.ExportFileName; }
            set
            {
                _exportParameters.ExportFileName = value;
                RaisePropertyChanged(() => FileName);
            }
        }

        public string FileLocationPath
        {
            get { return _exportParameters.ExportFileDirectoryPath; }
            set
            {
                _exportParameters.ExportFileDirectoryPath = value;
                RaisePropertyChanged(() => FileLocationPath);
            }
        }

        ObservableCollection<KeyValuePair<FileFormats, string>> _formats;
        public ObservableCollection<KeyValuePair<FileFormats, string>> Formats
        {
            get { return _formats; }
            set
            {
                _formats = value;
                RaisePropertyChanged(() => Formats);
            }
        }

        FileFormats _selectedFormat;
        public FileFormats SelectedFormat
        {
            get { return _selectedFormat; }
            set
            {
                // The format is stored both here and in _exportParameters, and the visibility
                // flags are updated before any notification goes out. FilePath and FileName are
                // re-raised so bindings re-read them from the updated export parameters.
                _selectedFormat = value;
                _exportParameters.FileFormat = _selectedFormat;

                _parametersVisibility.SetFormat(_selectedFormat);
                RaisePropertyChanged(() => SelectedFormat);
                RaisePropertyChanged(() => FilePath);
                RaisePropertyChanged(() => FileName);
            }
        }

        SharpenTypes _selectedSharpenType;
        public SharpenTypes SelectedSharpenType
        {
            get { return _selectedSharpenType; }
            set
            {
                _selectedSharpenType = value;
                RaisePropertyChanged(() => SelectedSharpenType);
            }
        }

        ObservableCollection<KeyValuePair<ResizeTypes, string>> _resizeTypes;
        public ObservableCollection<KeyValuePair<ResizeTypes, string>> ResizeTypes
        {
            get { return _resizeTypes; }
            set
            {
                _resizeTypes = value;
                RaisePropertyChanged(() => ResizeTypes);
            }
        }

        ResizeTypes _selectedResizeType;
        public ResizeTypes SelectedResizeType
        {
            get { return _selectedResizeType; }
            set
            {
                // Forwards the mode to the resize view model, which therefore must already exist
                // when this setter first runs.
                _selectedResizeType = value;
                _resizeParameters.SetResize(_selectedResizeType);
                RaisePropertyChanged(() => SelectedResizeType);
            }
        }

        ObservableCollection<KeyValuePair<SharpenTypes, string>> _sharpenTypes;
        public ObservableCollection<KeyValuePair<SharpenTypes, string>> SharpenTypes
        {
            get { return _sharpenTypes; }
            set
            {
                _sharpenTypes = value;
                RaisePropertyChanged(() => SharpenTypes);
            }
        }
        
        ObservableCollection<KeyValuePair<ColorSpaces, string>> _colorSpaces;
        public ObservableCollection<KeyValuePair<ColorSpaces, string>> ColorSpaces
        {
            get { return _colorSpaces; }
            set
            {
                _colorSpaces = value;
                RaisePropertyChanged(() => ColorSpaces);
            }
        }

        /// <summary>
        /// Unlike SelectedFormat, this selection and the ones below are held only in fields until
        /// AsExportParameters copies them into the export parameters.
        /// </summary>
        ColorSpaces _selectedColorSpace;
        public ColorSpaces SelectedColorSpace
        {
            get { return _selectedColorSpace; }
            set
            {
                _selectedColorSpace = value;
                RaisePropertyChanged(() => SelectedColorSpace);
            }
        }

        ObservableCollection<KeyValuePair<ColorDepths, string>> _colorDepths;
        public ObservableCollection<KeyValuePair<ColorDepths, string>> ColorDepths
        {
            get { return _colorDepths; }
            set
            {
                _colorDepths = value;
                RaisePropertyChanged(() => ColorDepths);
            }
        }

        ColorDepths _selectedColorDepth;
        public ColorDepths SelectedColorDepth
        {
            get { return _selectedColorDepth; }
            set
            {
                _selectedColorDepth = value;
                RaisePropertyChanged(() => SelectedColorDepth);
            }
        }

        ObservableCollection<KeyValuePair<CompressionTypes, string>> _compressionTypes;
        public ObservableCollection<KeyValuePair<CompressionTypes, string>> CompressionTypes
        {
            get { return _compressionTypes; }
            set
            {
                _compressionTypes = value;
                RaisePropertyChanged(() => CompressionTypes);
            }
        }
        
        CompressionTypes _selectedCompressionType;
        public CompressionTypes SelectedCompressionType
        {
            get { return _selectedCompressionType; }
            set
            {
                _selectedCompressionType = value;
                RaisePropertyChanged(() => SelectedCompressionType);
            }
        }

        ObservableCollection<KeyValuePair<ResolutionUnits, string>> _resolutionUnits;
        public ObservableCollection<KeyValuePair<ResolutionUnits, string>> ResolutionUnits
        {
            get { return _resolutionUnits; }
            set
            {
                _resolutionUnits = value;
                RaisePropertyChanged(() => ResolutionUnits);
            }
        }

        ResolutionUnits _selectedResolutionUnit;
        public ResolutionUnits SelectedResolutionUnit
        {
            get { return _selectedResolutionUnit; }
            set
            {
                _selectedResolutionUnit = value;
                RaisePropertyChanged(() => SelectedResolutionUnit);
            }
        }

        double _quality;
        public double Quality
        {
            get { return _quality; }
            set
            {
                _quality = value;
                RaisePropertyChanged(() => Quality);
            }
        }

        /// <summary>
        /// This setter accepts any value. Clamping to 1 to 10000 happens in the dialog's
        /// CheckResolutionValueCommand.
        /// </summary>
        int _resolution;
        public int Resolution
        {
            get { return _resolution; }
            set
            {
                _resolution = value;
                RaisePropertyChanged(() => Resolution);
            }
        }

        #endregion

        /// <summary>
        /// Returns the same ExportParameters instance on every call rather than a new one. A later
        /// call after changing a selection therefore also changes the object returned earlier.
        /// </summary>
        public ExportParameters AsExportParameters()
        {
            _exportParameters.FileFormat = SelectedFormat;
            _exportParameters.ColorDepth = SelectedColorDepth;
            _exportParameters.ColorSpace = SelectedColorSpace;
            _exportParameters.CompressionType = SelectedCompressionType;
            _exportParameters.Quality = Quality;
            _exportParameters.ResolutionUnit = SelectedResolutionUnit;
            _exportParameters.Resolution = Resolution;
            // The exported size comes from the resize view model, not from the original image
            // dimensions.
            _exportParameters.Width = _resizeParameters.Width;
            _exportParameters.Height = _resizeParameters.Height;
            _exportParameters.SharpenType = SelectedSharpenType;
            return _exportParameters;
        }
        
        /// <summary>
        /// Delegates name handling to ExportParameters.SetFileName, then raises FilePath so the
        /// shown path refreshes.
        /// </summary>
        public void SetOriginalFileName(string path)
        {
            _exportParameters.SetFileName(path);
            RaisePropertyChanged(()=> FilePath);
        }

        ParametersModel _parametersModel;
        ExportParameters _exportParameters;
        

        void Init(int originalWidth, int originalHeight)
        {
            // Order matters: both child view models must exist before SetExportParameters runs,
            // because the SelectedFormat and SelectedResizeType setters call into them.
            _resizeParameters = new ResizeParametersViewModel(originalWidth, originalHeight);

            _parametersModel = new ParametersModel(originalWidth, originalHeight);
            _parametersVisibility = new ParametersVisibilityViewModel();

            // Lists are assigned through the property setters, so each one raises its change
            // notification.
            Formats = DataModelsToObservables.GetFileFormats();
            ResizeTypes = DataModelsToObservables.GetResizeTypes();
            ColorSpaces = DataModelsToObservables.GetColorSpaces();
            ColorDepths = DataModelsToObservables.GetColorDepths();
            CompressionTypes = DataModelsToObservables.GetCompressionTypes();
            ResolutionUnits = DataModelsToObservables.GetResolutionUnits();
            SharpenTypes = DataModelsToObservables.GetSharpenTypes();

            SetExportParameters();
        }

        void SetExportParameters()
        {
            // _exportParameters must be assigned before the setters below, because SelectedFormat
            // writes into it. Each setter then notifies the view of its default.
            _exportParameters = _parametersModel.GetDefaultParameters();

            SelectedFormat = _exportParameters.FileFormat;
            // The resize type is always reset to Original here rather than taken from the defaults
            // object.
            SelectedResizeType = Common.Infrastructure.DataModels.Export.Enums.ResizeTypes.Original;
            SelectedColorSpace = _exportParameters.ColorSpace;
            SelectedColorDepth = _exportParameters.ColorDepth;
            SelectedCompressionType = _exportParameters.CompressionType;
            Resolution = _exportParameters.Resolution;
            SelectedResolutionUnit = _exportParameters.ResolutionUnit;
            SelectedSharpenType = _exportParameters.SharpenType;
            Quality = _exportParameters.Quality;
        }
    }
}
