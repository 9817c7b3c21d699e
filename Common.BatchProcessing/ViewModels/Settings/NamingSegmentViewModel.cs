using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Linq.Expressions;
using Common.MVVM;
using Common.BatchProcessing.Models.Settings;
using Common.BatchProcessing.Enums;
using Prism.Commands;

namespace Common.BatchProcessing.ViewModels.Settings
{
    /// <summary>
    /// View models representing prefix, base or suffix file naming segment
    /// </summary>
    public class NamingSegmentViewModel : ObservableItem
    {
        private NamingSegment _segment;
        private NamingFormat _format;      
        private ObservableCollection<KeyValuePair<NamingType, string>> _namingTypes;
        private ObservableCollection<KeyValuePair<TimestampFormat, string>> _timestampFormats;
        private DelegateCommand<TextCompositionEventArgs> _previewTextInputCommand;
        private bool _isCounterVisible;
        private bool _isCustomTextVisible;
        private bool _isTimestampVisible;

        /// <summary>
        /// Initializes a new instance of the <see cref="NamingSegmentViewModel"/> class.
        /// </summary>
        public NamingSegmentViewModel(NamingSegment segment, NamingFormat format)
        {
            // Both fields must be set before Init(), which reads the segment's lists and filters
            // them by format.
            _format = format;
            _segment = segment;
            Init();
        }

        /// <summary>
        /// Gets the command that accepts only numeric text input.
        /// </summary>
        public DelegateCommand<TextCompositionEventArgs> PreviewTextInputCommand
        {
            get
            {
                // Created on first use and cached, so the view always binds to the same command
                // instance.
                return _previewTextInputCommand ?? (_previewTextInputCommand
                    = new DelegateCommand<TextCompositionEventArgs>(CheckInputIsNumeric));
            }
        }

        /// <summary>
        /// Gets or sets the available file naming types.
        /// </summary>
        public ObservableCollection<KeyValuePair<NamingType, string>> NamingTypes
        {
            get { return _namingTypes; }
            set
            {
                _namingTypes = value;
                RaisePropertyChanged(() => NamingTypes);
            }
        }

        /// <summary>
        /// Gets or sets the selected naming type.
        /// </summary>
        public NamingType NamingType
        {
            get { return _segment.Type; }
            set
            {
                _segment.Type = value;
                // Visibility is recomputed before the change is announced so the matching input
                // control is shown when the view refreshes.
                SetVisibility(_segment.Type);     
                RaisePropertyChanged(() => NamingType);
                // SegmentValue is announced as well because changing the type can change what the
                // segment shows.
                RaisePropertyChanged(() => SegmentValue);
            }
        }

        /// <summary>
        /// Gets or sets the file naming segment value.
        /// </summary>
        public string SegmentValue
        {
            get { return _segment.Value; }
            set
            {
                _segment.Value = value;
                RaisePropertyChanged(() => SegmentValue);
            }
        }

        /// <summary>
        /// Gets or sets the all timestamp formats.
        /// </summary>
        public ObservableCollection<KeyValuePair<TimestampFormat, string>> TimestampFormats
        {
            get { return _timestampFormats; }
            set
            {
                _timestampFormats = value;
                RaisePropertyChanged(() => TimestampFormats);
            }
        }

        /// <summary>
        /// Gets or sets the selected timestamp format.
        /// </summary>
        public TimestampFormat Timestamp
        {
            get { return _segment.Timestamp; }
            set
            {
                _segment.Timestamp = value;
                RaisePropertyChanged(() => Timestamp);
                // The value may depend on the chosen timestamp format, so SegmentValue is
                // announced too.
                RaisePropertyChanged(() => SegmentValue);
            }
        }

        /// <summary>
        /// Gets or sets the is counter visible.
        /// </summary>
        public bool IsCounterVisible
        {
            get { return _isCounterVisible; }
            set
            {
                _isCounterVisible = value;
                RaisePropertyChanged(() => IsCounterVisible);
            }
        }

        /// <summary>
        /// Gets or sets the is custom text visible.
        /// </summary>
        public bool IsCustomTextVisible
        {
            get { return _isCustomTextVisible; }
            set
            {
                _isCustomTextVisible = value; 
                RaisePropertyChanged(() => IsCustomTextVisible);
            }
        }

        /// <summary>
        /// Gets or sets the is timestamp visible.
        /// </summary>
        public bool IsTimestampVisible
        {
            get { return _isTimestampVisible; }
            set
            {
                _isTimestampVisible = value;
                RaisePropertyChanged(() => IsTimestampVisible);
            }
        }

        /// <summary>
        /// Sets the visibility based on provided naming type
        /// </summary>
        /// <param name="format">The format.</param>
        public void SetVisibility(NamingType format)
        {
            // All three flags are cleared first so that at most one input is visible; FileName and
            // any unknown type leave all of them hidden.
            IsCounterVisible = false;
            IsCustomTextVisible = false;
            IsTimestampVisible = false;

            switch (format)
            {
                case NamingType.Counter:
                    IsCounterVisible = true;
                    break;
                case NamingType.CustomText:
                    IsCustomTextVisible = true;
                    break;
                case NamingType.FileName: break;
                case NamingType.Timestamp:
                    IsTimestampVisible = true;
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Updates the values based on given segment type
        /// </summary>
        /// <param name="segment">The segment.</param>
        /// <returns></returns>
        public NamingSegmentViewModel Init(NamingSegment segment)
        {
            // Swaps the backing segment without rebuilding the lists; the format chosen at
            // construction still decides which naming types are offered.
            _segment = segment;
            RaisePropertyChanged(() => NamingType);
            RaisePropertyChanged(() => Timestamp);
            RaisePropertyChanged(() => SegmentValue);
            return this;
        }

        private void Init()
        {
            var namingTypes = _segment.GetNamingTypes();

            if (_format == NamingFormat.Base)
            {
                // The base segment drops the first naming type in the list; this relies on the
                // order GetNamingTypes returns and throws if that list is empty.
                namingTypes.RemoveAt(0);
            }

            NamingTypes = namingTypes;
            TimestampFormats = _segment.GetTimestampFormats();
        }

        private void CheckInputIsNumeric(TextCompositionEventArgs args)
        {
            // Matches any character other than an ASCII digit; marking the event handled rejects
            // the whole typed text, so the field only accepts digits 0-9.
            Regex regex = new Regex("[^0-9]");
            args.Handled = regex.IsMatch(args.Text);
        }
    }
}
