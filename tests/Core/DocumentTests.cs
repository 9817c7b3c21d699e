/*
 * Checks that a document with adjustments survives a round trip through a project archive, and
 * that bad project files are refused. The save test sets two effects and saves through the
 * container. It then rewrites the archive's entry names to forward slashes and loads the file into
 * a new document whose change events run on the caller's thread. The other test loads a missing
 * file and an archive lacking document data, checking the error reported and that no layers
 * appear.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Aurora.Core.Documents;
using Common.Infrastructure.Enums;
using Xunit;

namespace Tests.Core
{
    /// <summary>
    /// Joining the "Program" collection keeps this class from running in parallel with other tests
    /// that use the program's singletons.
    /// </summary>
    [Collection("Program")]
    public class DocumentTests : CoreProgram
    {
        /// <summary>
        /// The program names its archive entries with backslashes, which Windows reads as folders
        /// and Mono as part of a file name; the entries are renamed to '/' so that Mono unpacks the
        /// same layout as Windows.
        /// </summary>
        private static void WithPlatformSeparators(string archivePath)
        {
            using (ZipArchive archive = ZipFile.Open(archivePath, ZipArchiveMode.Update))
            {
                // ToList copies the entries first, because entries are created and deleted inside
                // the loop and the live collection must not change while it is being enumerated.
                foreach (ZipArchiveEntry entry in archive.Entries.ToList())
                {
                    // Every entry is copied under its new name, including names with no backslash;
                    // "a\b.txt" becomes "a/b.txt".
                    ZipArchiveEntry renamed = archive.CreateEntry(entry.FullName.Replace('\\', '/'));
                    using (Stream from = entry.Open())
                    using (Stream to = renamed.Open())
                    {
                        from.CopyTo(to);
                    }
                    // The original entry is deleted only after its bytes are copied, so the
                    // archive holds each file exactly once.
                    entry.Delete();
                }
            }
        }

        [Fact]
        public async Task DocumentWithTwoAdjustmentsIsSavedToAProjectFileAndReadBack()
        {
            AuroraImageDocument document = await OpenImage();
            // Both changes go through the filters service, which marks the document as having
            // unsaved changes.
            document.FiltersService.UpdateEffect("Exposure", Effect(document, "Exposure", "Exposure"), 1.5);
            document.FiltersService.UpdateEffect("Dehaze", Effect(document, "Dehaze", "Amount"), 40);
            Assert.True(document.GetUnsavedChangesPresent());
            string project = Path.Combine(Folder, "project.mpaur2");

            await AuroraImageDocumentContainer.Instance.SaveDocument(project);

            Assert.False(document.GetUnsavedChangesPresent());
            // After the save, the document's name is the project's file name.
            Assert.Equal("project.mpaur2", document.Name);
            WithPlatformSeparators(project);
            var reopened = new AuroraImageDocument();
            // The caller-thread events are attached before loading, so the load's image change
            // events need no dispatcher.
            ProgramHolders.WithCallerThreadEvents(reopened);
            Assert.True(reopened.DocumentManager.LoadDocument(project), reopened.DocumentManager.LastError + " " + reopened.DocumentManager.ErrorInfo);
            Assert.Equal(DocumentErrorsEnum.NoError, reopened.DocumentManager.LastError);
            Assert.Equal(1.5, Effect(reopened, "Exposure", "Exposure").Value);
            // Dehaze is compared to four decimal places while Exposure is compared exactly.
            // Vignette, never changed, must read back as 0.
            Assert.Equal(40, Effect(reopened, "Dehaze", "Amount").Value, 4);
            Assert.Equal(0, Effect(reopened, "Vignette", "Amount").Value);
            Assert.False(reopened.GetUnsavedChangesPresent());
            reopened.CleanDocument();
        }

        [Theory]
        [InlineData(false, DocumentErrorsEnum.Unknown)]
        [InlineData(true, DocumentErrorsEnum.ParsingError)]
        public void ProjectFileThatIsMissingOrHoldsNoDocumentIsNotLoaded(bool archiveWithoutInfo, DocumentErrorsEnum error)
        {
            string project = Path.Combine(Folder, "other.mpaur2");
            // Without an archive no file is written at all, and the expected error is Unknown.
            // With one, the archive holds only a readme entry, and the expected error is
            // ParsingError.
            if (archiveWithoutInfo)
            {
                using (ZipArchive archive = ZipFile.Open(project, ZipArchiveMode.Create))
                {
                    archive.CreateEntry("Contents/readme.txt");
                }
            }
            var document = new AuroraImageDocument();

            Assert.False(document.DocumentManager.LoadDocument(project));
            Assert.Equal(error, document.DocumentManager.LastError);
            // A refused load leaves the new document with no layers.
            Assert.Empty(document.LayersManager.Layers);
            document.CleanDocument();
        }
    }
}
