namespace Common.BatchProcessing.Enums
{
    /// <summary>
    /// Position of a file naming segment in the exported file name
    /// </summary>
    public enum NamingFormat
    {
        Prefix,
        Base,
        Suffix
    }
}
