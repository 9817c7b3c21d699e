namespace Common.Infrastructure.DataModels
{
    /// <summary>
    /// What the progress overlay shows: a message, and either no measure (indeterminate), a
    /// count of done steps, or a percentage; and whether the user may cancel.
    /// </summary>
    public class ProgressInfo
    {
        /// <summary>
        /// A message with no measure of progress, shown as indeterminate.
        /// </summary>
        public ProgressInfo(string message, bool isCancelPossible)
        {
            Message = message;
            IsCancelPossible = isCancelPossible;
            IsIndeterminate = true;
        }

        public string Message { get; set; }

        public bool IsCancelPossible { get; set; }

        public bool IsIndeterminate { get; set; }

        public bool IsProgressPercent { get; set; }

        public double ProgressPercent { get; set; }

        public int ProgressCurrent { get; set; }

        public int ProgressTotal { get; set; }
    }
}
