/*
 * Tests batch output naming through NamingViewModel and NamingSettings. Some tests use a settings
 * page built over a real JPEG in a temporary folder; others use a naming model set up with a Trip
 * prefix, the file name and a counter. Most tests compare the example name the view model shows
 * with an expected string. Some also check the full path that the BatchData settings build for a
 * base name and a FileFormats value. The constructor runs the shared program setup and creates the
 * folder, and Dispose deletes it recursively.
 */
using System;
using System.IO;
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Models.Settings;
using Common.BatchProcessing.ViewModels;
using Common.BatchProcessing.ViewModels.Settings;
using Common.Infrastructure.DataModels.Export.Enums;
using Editor;
using Xunit;

namespace Tests.Batch
{
    /// <summary>
    /// Output names of the batch window: its settings page builds them from the prefix, base and
    /// suffix naming segments, and processing writes each image under that name.
    /// </summary>
    [Collection("Program")]
    public class BatchNamingTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, and the GUID gives each instance its
        /// own folder, so no test sees another's image or output.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "t-batch-" + Guid.NewGuid().ToString("N"));

        public BatchNamingTests()
        {
            ProgramHolders.Ensure();
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // The recursive delete also removes the test image and anything processing wrote into
            // the folder.
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// The settings page as the batch window opens it for one loaded image, IMG_01.jpg.
        /// </summary>
        private SettingsViewModel OpenSettingsPage(out BatchData data)
        {
            string image = Path.Combine(_dir, "IMG_01.jpg");
            // The bitmap is disposed before the preview is built, so the saved JPEG is closed by
            // the time it is read.
            using (var bitmap = new System.Drawing.Bitmap(8, 6))
            {
                bitmap.Save(image, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            data = new BatchData
            {
                Brackets = new[] { new BracketViewModel(new PreviewViewModel(image, 100)) },
                BracketSettings = new BracketSettings()
            };
            // The test keeps data so it can check that edits on the page reach data.Settings,
            // which is where processing takes its names from.
            return new SettingsViewModel(data);
        }

        private static NamingViewModel Naming(NamingLetterCase letterCase = NamingLetterCase.LeaveAsIs)
        {
            // Drops the settings for tests that only read the view model.
            return Naming(out _, letterCase);
        }

        private static NamingViewModel Naming(out NamingSettings settings, NamingLetterCase letterCase = NamingLetterCase.LeaveAsIs)
        {
            settings = new NamingSettings
            {
                Prefix = new NamingSegment { Type = NamingType.CustomText, Value = "Trip" },
                Base = new NamingSegment { Type = NamingType.FileName },
                Suffix = new NamingSegment { Type = NamingType.Counter },
                LetterCase = letterCase
            };
            // The path gives the file name segment without its extension. With these settings the
            // example is Trip_IMG_01_1.jpg: the segments are joined by underscores and the counter
            // starts at 1.
            return new NamingViewModel("/photos/IMG_01.jpg").Init(settings);
        }

        [Fact]
        public void SettingsPageBuildsTheOutputNameFromThreeSegmentsAndLeavesOutAnEmptyOne()
        {
            var page = OpenSettingsPage(out BatchData data);
            var naming = page.NamingViewModel;
            // GetMaskedFullName puts this folder in front of the built name.
            naming.ExportDirectory = _dir;

            naming.Prefix.NamingType = NamingType.CustomText;
            naming.Prefix.SegmentValue = "Trip";

            // Trip, IMG_01 and counter 1 make the name. The example keeps the loaded image's .jpg,
            // while the full name below uses the export format's .tif.
            Assert.Equal("Example: Trip_IMG_01_1.jpg", naming.ExampleFileName);
            // Processing names the file the same way, with the export format's extension.
            Assert.Equal(Path.Combine(_dir, "Trip_IMG_01_1.tif"), data.Settings.NamingSettings.GetMaskedFullName("IMG_01", FileFormats.Tiff));

            naming.Prefix.SegmentValue = string.Empty;

            // An empty prefix is left out along with its underscore, giving IMG_01_1 rather than
            // _IMG_01_1.
            Assert.Equal("Example: IMG_01_1.jpg", naming.ExampleFileName);
            Assert.Equal(Path.Combine(_dir, "IMG_01_1.jpg"), data.Settings.NamingSettings.GetMaskedFullName("IMG_01", FileFormats.Jpeg));
        }

        [Fact]
        public void MailSetupWritesLowerCaseNames()
        {
            var page = OpenSettingsPage(out BatchData data);

            page.ApplyMailSettingsCommand.Execute();

            // After the mail preset, the whole example is lower case, including the IMG_01 taken
            // from the loaded image.
            Assert.Equal("Example: img_01_1.jpg", page.NamingViewModel.ExampleFileName);
        }

        [Theory]
        [InlineData(NamingLetterCase.LeaveAsIs, "Example: Trip_IMG_01_1.jpg")]
        [InlineData(NamingLetterCase.LowerCase, "Example: trip_img_01_1.jpg")]
        [InlineData(NamingLetterCase.UpperCase, "Example: TRIP_IMG_01_1.jpg")]
        public void LetterCaseAppliesToTheWholeNameButNotTheExtension(NamingLetterCase letterCase, string expected)
        {
            // Only the name changes case: UpperCase gives TRIP_IMG_01_1 but keeps the extension as
            // .jpg.
            Assert.Equal(expected, Naming(letterCase).ExampleFileName);
        }

        [Theory]
        [InlineData(TimestampFormat.ddmmyyyy, "ddMMyyyy")]
        [InlineData(TimestampFormat.dd_mm_yyyy, "dd_MM_yyyy")]
        [InlineData(TimestampFormat.mmddyyyy, "MMddyyyy")]
        [InlineData(TimestampFormat.mm_dd_yyyy, "MM_dd_yyyy")]
        public void TimestampSegmentWritesTodayInTheChosenFormat(TimestampFormat format, string pattern)
        {
            var suffix = Naming().Suffix;

            suffix.NamingType = NamingType.Timestamp;
            suffix.Timestamp = format;

            // Each enum value maps to a .NET pattern in which MM is the month; mm would be
            // minutes.
            Assert.Equal(DateTime.Now.ToString(pattern), suffix.SegmentValue);
        }

        [Fact]
        public void CounterTakesOnlyNumbersAndAdvancesOncePerWrittenFile()
        {
            var naming = Naming(out NamingSettings settings);

            naming.Suffix.SegmentValue = "x7";
            // A value that contains a non-digit is not taken, so the counter still reads 1 rather
            // than x7.
            Assert.Equal("1", naming.Suffix.SegmentValue);
            naming.Suffix.SegmentValue = "7";
            Assert.Equal("Example: Trip_IMG_01_7.jpg", naming.ExampleFileName);

            // What processing calls after writing a file: only counter segments move on.
            settings.IncrementCounter();

            // One call moves the counter from 7 to 8, while Trip and IMG_01 stay as they were.
            Assert.Equal("Example: Trip_IMG_01_8.jpg", naming.ExampleFileName);
        }

        [Fact]
        public void SavedSettingsReadBackNameFilesAsBefore()
        {
            var page = OpenSettingsPage(out BatchData data);
            var suffix = page.NamingViewModel.Suffix;
            // A suffix first tried as a timestamp, then set to a counter starting at 5.
            suffix.NamingType = NamingType.Timestamp;
            suffix.Timestamp = TimestampFormat.mm_dd_yyyy;
            suffix.NamingType = NamingType.Counter;
            suffix.SegmentValue = "5";
            string before = page.NamingViewModel.ExampleFileName;

            // The settings file is this XML (SettingsModel.SaveSettings / ReadSettings).
            var read = new BatchSettings();
            // The settings go out to a string and are parsed into a fresh BatchSettings, which is
            // passed by ref so the helper can fill or replace it.
            EncodingHelper.FromXmlString(ref read, EncodingHelper.ToXmlString(data.Settings));

            // No prefix appears, and the suffix is 5, so the earlier timestamp choice has no
            // effect once the type is Counter.
            Assert.Equal("Example: IMG_01_5.jpg", before);
            // A new view model over the settings read back must give the same example, so the
            // segment types, values and counter start survive serialisation.
            Assert.Equal(before, new NamingViewModel("/photos/IMG_01.jpg").Init(read.NamingSettings).ExampleFileName);
        }
    }
}
