namespace Common.BatchProcessing.Enums
{
    /// <summary>
    /// Pages of the batch processing window
    /// </summary>
    public enum BatchNavigationEnum
    {
        Load,
        Settings,
        Processing,
        Error,
        ErrorList,
        Finish
    }
}
