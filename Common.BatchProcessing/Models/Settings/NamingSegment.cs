/*
 * Holds one part of an export file name and keeps its text in step with its kind. Changing Type,
 * Value or Timestamp goes through one of three SetValue overloads. None clears the text, a counter
 * holds a number, file name and custom text hold free text, and a timestamp holds today's date in
 * the chosen format. The two Get methods supply translated labels for the kind and format choices.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.BatchProcessing.Enums;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Localizer.Helpers;

namespace Common.BatchProcessing.Models.Settings
{
    [Serializable]
    public class NamingSegment
    {
        #region Private Fields

        private NamingType _type;
        private TimestampFormat _timestamp;
        private string _value;
        private int _counter;

        #endregion

        #region Constructors

        /// <summary>
        /// Starts as None with the day-first compact format. Setting Type to None again is not a
        /// change, so Value stays null until a change of Type or Value fills it.
        /// </summary>
        public NamingSegment()
        {
            _type = NamingType.None;
            _timestamp = TimestampFormat.ddmmyyyy;
        }
        #endregion

        #region Public Properties

        public NamingType Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    _type = value;
                    // Switching to Counter restarts at 1, to Timestamp stamps today's date, and to
                    // None clears the text. Switching to FileName or CustomText keeps whatever
                    // text was there, so a counter at "5" turned into custom text still reads "5".
                    SetValue(_type);
                }
            }
        }

        public string Value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    // The text is stored through the current type, so for None and Timestamp
                    // setting Value has no effect.
                    SetValue(value);
                }
            }
        }

        public TimestampFormat Timestamp
        {
            get { return _timestamp; }
            set
            {
                if (_timestamp != value)
                {
                    _timestamp = value;
                    // Only a timestamp segment shows the date; the format of another type is kept
                    // for when it turns into one (it is read back after Type and Value).
                    if (_type == NamingType.Timestamp)
                        SetValue(_timestamp);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Moves the count on by one and writes it as the text, whatever the type: a count of 3
        /// becomes "4".
        /// </summary>
        public void IncrementCounter()
        {
            _counter++;
            _value = _counter + "";
        }

        /// <summary>
        /// Returns a fresh list pairing each naming type with its translated label, in display
        /// order.
        /// </summary>
        public ObservableCollection<KeyValuePair<NamingType, string>> GetNamingTypes()
        {
            return new ObservableCollection<KeyValuePair<NamingType, string>>
            {
                new KeyValuePair<NamingType, string>(NamingType.None, TranslatorExtension.Translate("None")),
                new KeyValuePair<NamingType, string>(NamingType.Counter, TranslatorExtension.Translate("Counter")),
                new KeyValuePair<NamingType, string>(NamingType.CustomText, TranslatorExtension.Translate("Custom Text")),
                new KeyValuePair<NamingType, string>(NamingType.FileName, TranslatorExtension.Translate("File Name")),
                new KeyValuePair<NamingType, string>(NamingType.Timestamp, TranslatorExtension.Translate("Timestamp"))
            };
        }

        /// <summary>
        /// Same for the four date formats; the labels are translation keys, not format strings.
        /// </summary>
        public ObservableCollection<KeyValuePair<TimestampFormat, string>> GetTimestampFormats()
        {
            return new ObservableCollection<KeyValuePair<TimestampFormat, string>>
            {
                new KeyValuePair<TimestampFormat, string>(TimestampFormat.ddmmyyyy, TranslatorExtension.Translate("DDMMYYYY")),
                new KeyValuePair<TimestampFormat, string>(TimestampFormat.dd_mm_yyyy, TranslatorExtension.Translate("DD_MM_YYYY")),
                new KeyValuePair<TimestampFormat, string>(TimestampFormat.mmddyyyy, TranslatorExtension.Translate("MMDDYYYY")),
                new KeyValuePair<TimestampFormat, string>(TimestampFormat.mm_dd_yyyy, TranslatorExtension.Translate("MM_DD_YYYY"))
            };
        }
        #endregion

        #region Private Methods

        private void SetValue(NamingType type)
        {
            switch (type)
            {
                case NamingType.None:
                    _value = string.Empty;
                    break;
                case NamingType.Timestamp:
                    SetValue(_timestamp);
                    break;
                case NamingType.Counter:
                    _counter = 1;
                    _value = _counter + "";
                    break;
            }
        }

        /// <summary>
        /// For a counter the text must parse as an integer: "007" is stored as 7 and shown as "7",
        /// while "abc" falls back to 1. Types other than file name and custom text ignore the text.
        /// </summary>
        private void SetValue(string val)
        {
            switch (_type)
            {
                case NamingType.Counter:
                    int parse;
                    if (int.TryParse(val, out parse))
                    {
                        _counter = parse;
                    }
                    else
                    {
                        _counter = 1;
                    }
                    _value = _counter + "";
                    break;
                case NamingType.FileName:
                case NamingType.CustomText:
                    _value = val;
                    break;
            }
        }

        /// <summary>
        /// The date is read when this runs, so the stored text stays fixed until the type or format
        /// changes again. MM is the month and yyyy the four-digit year, and an unknown format gives
        /// empty text.
        /// </summary>
        private void SetValue(TimestampFormat timestamp)
        {
            switch (timestamp)
            {
                case TimestampFormat.ddmmyyyy:
                    _value = DateTime.Now.ToString("ddMMyyyy");
                    break;
                case TimestampFormat.mmddyyyy:
                    _value = DateTime.Now.ToString("MMddyyyy");
                    break;
                case TimestampFormat.dd_mm_yyyy:
                    _value = DateTime.Now.ToString("dd_MM_yyyy");
                    break;
                case TimestampFormat.mm_dd_yyyy:
                    _value = DateTime.Now.ToString("MM_dd_yyyy");
                    break;
                default:
                    _value = string.Empty;
                    break;
            }
        }
        #endregion
    }
}
