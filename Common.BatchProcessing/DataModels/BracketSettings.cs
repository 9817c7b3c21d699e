namespace Common.BatchProcessing.DataModels
{
    /// <summary>
    /// How the loaded images are grouped
    /// </summary>
    public class BracketSettings
    {
        public bool IsBracketed { get; set; }

        public bool IsSingleImageHDR { get; set; }
    }
}
