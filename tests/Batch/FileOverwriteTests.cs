/*
 * Checks two things batch export does when an output name is already taken. First, the overwrite
 * dialog's view model hands the chosen action to its OnDialogResult callback after one of its
 * commands runs. Second, NamingSettings finds a free numbered name for keep-both. The naming test
 * makes a uniquely named temporary folder, fills it with the names that must be passed over, and
 * deletes it whatever the outcome.
 */
using System;
using System.IO;
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Models.Settings;
using Common.BatchProcessing.ViewModels;
using Common.Infrastructure.DataModels.Export.Enums;
using Xunit;

namespace Tests.Batch
{
    /// <summary>
    /// What batch processing does with an output name that a file already holds: the dialog's
    /// answer (read as bits by ProcessingModel) and the new name that "keep both" writes to.
    /// </summary>
    public class FileOverwriteTests
    {
        /// <summary>
        /// The Skip row sets apply-all, so its expected answer is Skip and ApplyAll joined with
        /// bitwise OR. The other two rows leave apply-all off and expect the single action flag.
        /// </summary>
        [Theory]
        [InlineData("Overwrite", false, FileOverwriteEnum.Overwrite)]
        [InlineData("Skip", true, FileOverwriteEnum.Skip | FileOverwriteEnum.ApplyAll)]
        [InlineData("KeepBoth", false, FileOverwriteEnum.KeepBoth)]
        public void DialogAnswersTheChosenActionAndWhetherItHoldsForTheRest(string button, bool applyAll, FileOverwriteEnum expected)
        {
            // The answer starts as null, so a dialog that never calls back fails the Equal against
            // every expected value.
            FileOverwriteEnum? answer = null;
            var dialog = new FileOverwriteViewModel { IsApplyAll = applyAll, OnDialogResult = r => answer = r };

            // Any button text other than Overwrite or Skip falls through to KeepBoth.
            switch (button)
            {
                case "Overwrite": dialog.OverwriteCommand.Execute(); break;
                case "Skip": dialog.SkipCommand.Execute(); break;
                default: dialog.KeepBothCommand.Execute(); break;
            }

            Assert.Equal(expected, answer);
        }

        [Fact]
        public void KeepBothWritesToTheFirstNumberedNameNoFileHolds()
        {
            // A GUID in "N" format, without hyphens, gives each run its own folder, so leftovers
            // from earlier runs cannot affect the result.
            string dir = Path.Combine(Path.GetTempPath(), "t-batch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var naming = new NamingSettings
                {
                    Prefix = new NamingSegment { Type = NamingType.None },
                    Base = new NamingSegment { Type = NamingType.FileName },
                    Suffix = new NamingSegment { Type = NamingType.Counter },
                    ExportDirectory = dir
                };
                File.WriteAllText(naming.GetMaskedFullName("IMG_01", FileFormats.Jpeg), "");
                // With the plain masked name and its " (1)" form both taken, the first free
                // candidate is " (2)". That is the name the keep-both lookup must return.
                File.WriteAllText(Path.Combine(dir, "IMG_01_1 (1).jpg"), "");

                Assert.Equal(Path.Combine(dir, "IMG_01_1 (2).jpg"), naming.GetNewMaskedFullName("IMG_01", FileFormats.Jpeg));
            }
            finally
            {
                // The recursive delete removes the folder together with the two empty files
                // written into it.
                Directory.Delete(dir, true);
            }
        }
    }
}
