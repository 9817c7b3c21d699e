using System;

namespace Common.BatchProcessing.Enums
{
    /// <summary>
    /// Answer of the file overwrite dialog, read as bits: Overwrite skips the existence check,
    /// Skip skips the file, KeepBoth picks a new name and ApplyAll keeps the choice for the rest
    /// of the run.
    /// </summary>
    [Flags]
    public enum FileOverwriteEnum
    {
        Overwrite = 1,
        Skip = 2,
        KeepBoth = 4,
        ApplyAll = 8
    }
}
