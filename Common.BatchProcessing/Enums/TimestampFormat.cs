using System;

namespace Common.BatchProcessing.Enums
{
    /// <summary>
    /// Date format of a timestamp naming segment
    /// </summary>
    [Serializable]
    public enum TimestampFormat
    {
        ddmmyyyy,
        dd_mm_yyyy,
        mmddyyyy,
        mm_dd_yyyy
    }
}
