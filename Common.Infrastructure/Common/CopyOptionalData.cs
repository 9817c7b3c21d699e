/*
 * Makes independent copies of optional data values whose runtime shape depends on an
 * OptionalDataTypes tag, and copies the info value that goes with them, which only named strings
 * carry. Callers pass the tag along with the untyped object. A value that does not match the shape
 * its tag expects gives null, except under the string tags, which fall back to an empty string.
 */
using Common.Infrastructure.Enums;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Common.Infrastructure.Common
{
    public static class CopyOptionalData
    {
        public static object Copy(object optionalData, OptionalDataTypes optionalDataType)
        {
            switch (optionalDataType)
            {
                case OptionalDataTypes.ArrayReal:
                case OptionalDataTypes.HistogramCurve:
                    if (!(optionalData is List<float> list))
                        break;
                    return list.ToList();
                case OptionalDataTypes.String:
                case OptionalDataTypes.NamedString:
                    if (optionalData is string)
                        return string.Copy(optionalData as string);
                    return string.Empty;
                case OptionalDataTypes.ArrayParameter:
                    // Copies the outer list and each dictionary, so editing a copy's entries
                    // leaves the source unchanged. The key strings are shared, which causes no
                    // harm because strings are immutable.
                    var listData1 = optionalData as List<Tuple<string, Dictionary<string, float>>>;
                    if (listData1 == null)
                        break;
                    var updatedData = new List<Tuple<string, Dictionary<string, float>>>();
                    foreach (var item in listData1)
                    {
                        var currentData = item.Item2.ToDictionary(x => x.Key, x => x.Value);
                        updatedData.Add(new Tuple<string, Dictionary<string, float>>(item.Item1, currentData));
                    }
                    return updatedData;
                // Images are not copied; the result is null, the same as for an unmatched tag.
                case OptionalDataTypes.Image:
                    {
                        return null;
                    }
            }
            return null;
        }

        public static object CopyOptionalDataInfo(object optionalDataInfo, OptionalDataTypes optionalDataType)
        {
            if (optionalDataType!=OptionalDataTypes.NamedString)
                return null;
            
            if (optionalDataInfo is string)
                return string.Copy(optionalDataInfo as string);
            return string.Empty;
        }
    }
}
