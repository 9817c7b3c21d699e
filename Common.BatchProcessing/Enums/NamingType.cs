using System;

namespace Common.BatchProcessing.Enums
{
    /// <summary>
    /// What a file naming segment (prefix, base or suffix) is made of
    /// </summary>
    [Serializable]
    public enum NamingType
    {
        None,
        Counter,
        CustomText,
        FileName,
        Timestamp
    }
}
