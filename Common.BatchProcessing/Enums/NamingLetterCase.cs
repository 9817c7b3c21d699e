using System;

namespace Common.BatchProcessing.Enums
{
    /// <summary>
    /// Letter case applied to the whole exported file name
    /// </summary>
    [Serializable]
    public enum NamingLetterCase
    {
        LeaveAsIs,
        LowerCase,
        UpperCase
    }
}
