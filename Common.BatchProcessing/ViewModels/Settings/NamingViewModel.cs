/*
 * Backs the batch file-naming settings screen by wrapping a NamingSettings object passed in
 * through Init(settings). It exposes letter case, export directory, the overwrite flag, and three
 * NamingSegmentViewModel children for prefix, base and suffix. The constructor only splits the
 * first file's name and extension and loads the letter case choices, so Init(settings) must run
 * before any settings-backed property is read or NamingFormat is set. Changes in any segment reach
 * NamingSegmentPropertyChanged, which refreshes ExampleFileName, and NamingFormat picks which
 * segment's field visibility is recomputed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Forms;
using Common.MVVM;
using Common.BatchProcessing.Models.Settings;
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Helpers;
using Common.Localizer.Helpers;
using Prism.Commands;

namespace Common.BatchProcessing.ViewModels.Settings
{
    /// <summary>
    /// View model for settings view which contains logic for file naming settings
    /// </summary>
    public class NamingViewModel: ObservableItem
    {
        private NamingSettings _settings;
        private NamingModel _model;
        private NamingSegmentViewModel _prefix;
        private NamingSegmentViewModel _base;
        private NamingSegmentViewModel _suffix;
        private ObservableCollection<KeyValuePair<NamingLetterCase, string>> _namingLetterCases;
        /// <summary>
        /// Selects which segment's editor is shown; it is held only here and is never written into
        /// NamingSettings.
        /// </summary>
        private NamingFormat _namingFormat;
        /// <summary>
        /// Name stem and extension of the first input file, used only to build the live
        /// ExampleFileName preview.
        /// </summary>
        private string _fileName;
        private string _fileExt;
        private DelegateCommand _browseCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="NamingViewModel"/> class.
        /// </summary>
        /// <param name="firstFileName">First name of the file.</param>
        public NamingViewModel(string firstFileName)
        {
            _model = new NamingModel();
            _fileName = _model.GetFileName(firstFileName);
            _fileExt = _model.GetExtension(firstFileName);
            Init();
        }

        /// <summary>
        /// Gets the browse command
        /// </summary>
        public DelegateCommand BrowseCommand
        {
            // Created on first access and reused afterwards.
            get { return _browseCommand ?? (_browseCommand = new DelegateCommand(Browse)); }
        }

        /// <summary>
        /// Gets or sets the file naming format.
        /// </summary>
        public NamingFormat NamingFormat
        {
            get { return _namingFormat; }
            set 
            {
                _namingFormat = value;
                RaisePropertyChanged(() => NamingFormat);
                RaisePropertyChanged(() => ExampleFileName);
                // This reaches into the segment view models, so the setter needs Init(settings) to
                // have created them first.
                RefreshVisibility(_namingFormat);
            }
        }

        /// <summary>
        /// Gets or sets the prefix settings.
        /// </summary>
        public NamingSegmentViewModel Prefix
        {
            get { return _prefix; }
            set
            {
                _prefix = value;
                RaisePropertyChanged(() => Prefix);
            }
        }

        /// <summary>
        /// Gets or sets the base settings.
        /// </summary>
        public NamingSegmentViewModel Base
        {
            get { return _base; }
            set
            {
                _base = value;
                RaisePropertyChanged(() => Base);
            }
        }

        /// <summary>
        /// Gets or sets the suffix settings.
        /// </summary>
        public NamingSegmentViewModel Suffix
        {
            get { return _suffix; }
            set
            {
                _suffix = value;
                RaisePropertyChanged(() => Suffix);
            }
        }

        /// <summary>
        /// Gets or sets all naming letter cases
        /// </summary>
        public ObservableCollection<KeyValuePair<NamingLetterCase, string>> NamingLetterCases
        {
            get { return _namingLetterCases; }
            set
            {
                _namingLetterCases = value;
                RaisePropertyChanged(() => NamingLetterCases);
            }
        }

        /// <summary>
        /// Gets or sets the letter case.
        /// </summary>
        public NamingLetterCase LetterCase
        {
            get { return _settings.LetterCase; }
            set
            {
                _settings.LetterCase = value;
                RaisePropertyChanged(() => LetterCase);
                RaisePropertyChanged(() => ExampleFileName);
            }
        }

        /// <summary>
        /// Gets or sets the export directory.
        /// </summary>
        public string ExportDirectory
        {
            get { return _settings.ExportDirectory; }
            set
            {
                _settings.ExportDirectory = value;
                RaisePropertyChanged(() => ExportDirectory);
            }
        }

        /// <summary>
        /// Gets or sets the is overwrite setting enabled.
        /// </summary>
        public bool IsOverwrite
        {
            get { return _settings.IsOverwriteWithoutWarning; }
            set
            {
                _settings.IsOverwriteWithoutWarning = value;
                RaisePropertyChanged(() => IsOverwrite);
            }
        }

        /// <summary>
        /// Gets the example file name.
        /// </summary>
        public string ExampleFileName
        {
            // Only the stem goes through GetExampleName and the original extension is appended
            // unchanged, so the naming settings never alter the extension in the preview.
            get { return $"{"Example:".Translate()} {_settings.GetExampleName(_fileName)}{_fileExt}"; }
        }

        /// <summary>
        /// Updates the values based on given naming settings
        /// </summary>
        /// <param name="settings">The settings.</param>
        public NamingViewModel Init(NamingSettings settings)
        {
            // Notifications are raised for the properties read straight from _settings so bound
            // controls pick up the new object.
            _settings = settings;
            RaisePropertyChanged(() => LetterCase);
            RaisePropertyChanged(() => ExportDirectory);
            RaisePropertyChanged(() => IsOverwrite);

            // Each call builds fresh segment view models over the settings' own segment objects,
            // so edits made in them write straight into settings; the Base one drops the first
            // entry of its naming type list.
            Prefix = new NamingSegmentViewModel(settings.Prefix, NamingFormat.Prefix);
            Base = new NamingSegmentViewModel(settings.Base, NamingFormat.Base);
            Suffix = new NamingSegmentViewModel(settings.Suffix, NamingFormat.Suffix);

            // Any property change in a segment, including its visibility flags, re-raises
            // ExampleFileName so the preview follows edits to type, value or timestamp.
            Prefix.PropertyChanged += NamingSegmentPropertyChanged;
            Base.PropertyChanged += NamingSegmentPropertyChanged;
            Suffix.PropertyChanged += NamingSegmentPropertyChanged;
            // Segment constructors leave all visibility flags false, so this sets them for the
            // segment matching the current format; the other two stay hidden until NamingFormat
            // selects them or their naming type is set.
            RefreshVisibility(_namingFormat);
            return this;
        }

        private void NamingSegmentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => ExampleFileName);
        }

        private void Init()
        {
            NamingLetterCases = _model.GetNamingLetterCases();
        }

        private void Browse()
        {
            var folder = new FolderBrowserDialog();
            DialogResult result = folder.ShowDialog();

            // ExportDirectory changes only when the user confirms the dialog and the model accepts
            // the path; cancelling or a rejected path leaves it as it was.
            if (result == DialogResult.OK && _model.ValidateDirectory(folder.SelectedPath))
            {
                ExportDirectory = folder.SelectedPath;
            }
        }

        private void RefreshVisibility(NamingFormat format)
        {
            // Only the segment for the given format is refreshed; any other value does nothing.
            switch (format)
            {
                case NamingFormat.Base:
                    Base.SetVisibility(Base.NamingType);
                    break;
                case NamingFormat.Prefix:
                    Prefix.SetVisibility(Prefix.NamingType);
                    break;
                case NamingFormat.Suffix:
                    Suffix.SetVisibility(Suffix.NamingType);
                    break;
                default:
                    break;
            }
        }
    }
}
