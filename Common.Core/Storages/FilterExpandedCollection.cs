/*
 * Holds process-wide data objects per filter type, in three separate dictionaries selected by the
 * EffectInfoTypeEnum kind Normal, Raw or Img. AddFilterExpandedData stores one value per filter
 * and kind. GetFilterExpandedData reads it back as an untyped object that the caller must cast.
 */
using System.Collections.Generic;
using Common.Core.Models.Filters;
using Common.Infrastructure.Enums;

namespace Common.Core.Storages
{
    using Filters = Common.Infrastructure.Enums.Filters;
    internal static class FilterExpandedCollection
    {
        /// <summary>
        /// These are static fields, so stored values live for the whole application domain and are
        /// shared by every caller.
        /// </summary>
        private static readonly Dictionary<Filters, object> _data = new Dictionary<Filters, object>();
        private static readonly Dictionary<Filters, object> _dataRaw = new Dictionary<Filters, object>();
        private static readonly Dictionary<Filters, object> _dataImg = new Dictionary<Filters, object>();

        internal static void AddFilterExpandedData(Filters filterType, object data, EffectInfoTypeEnum dataType)
        {
            // A dataType outside the three handled kinds matches no case and stores nothing.
            switch (dataType)
            {
                case EffectInfoTypeEnum.Normal:
                    {
                        // The first value stored for a filter wins; a later add with the same
                        // filter and kind is silently ignored, neither throwing nor replacing.
                        if (!_data.ContainsKey(filterType))
                        {
                            _data.Add(filterType, data);
                        }

                        break;
                    }
                case EffectInfoTypeEnum.Raw:
                    {
                        if (!_dataRaw.ContainsKey(filterType))
                        {
                            _dataRaw.Add(filterType, data);
                        }

                        break;
                    }
                case EffectInfoTypeEnum.Img:
                    {
                        if (!_dataImg.ContainsKey(filterType))
                        {
                            _dataImg.Add(filterType, data);
                        }
                        break;
                    }
            }
        }

        internal static object GetFilterExpandedData(Filters filterType, EffectInfoTypeEnum dataType)
        {
            // Stays null when the filter has no entry for that kind, or when the kind is not one
            // of the three handled.
            object result = null;

            switch (dataType)
            {
                case EffectInfoTypeEnum.Normal:
                    {
                        if (_data.ContainsKey(filterType))
                        {
                            result = _data[filterType];
                        }

                        break;
                    }
                case (EffectInfoTypeEnum.Raw):
                    {
                        if (_dataRaw.ContainsKey(filterType))
                        {
                            result = _dataRaw[filterType];
                        }

                        break;
                    }
                case (EffectInfoTypeEnum.Img):
                    {
                        if (_dataImg.ContainsKey(filterType))
                        {
                            result = _dataImg[filterType];
                        }

                        break;
                    }
            }

            return result;
        }
    }
}
