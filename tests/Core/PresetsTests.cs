/*
 * Tests for the document's PresetsService. One test saves the current effect values as a named
 * preset and finds it in the list GetGroupPreset(2) returns. It then reloads the preset from its
 * file and applies it. Another deletes a copy of a preset file kept in a folder of its own, and a
 * third loads a file that does not exist. _presetFile links each test to Dispose, which deletes
 * the preset file the test saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Aurora.Core.Documents;
using Common.Core.Interfaces.Filters;
using Xunit;

namespace Tests.Core
{
    [Collection("Program")]
    public class PresetsTests : CoreProgram
    {
        /// <summary>
        /// Path of the preset file a test saved. xUnit calls Dispose after each test, even a failed
        /// one, so the file is removed once this is set.
        /// </summary>
        private string _presetFile;

        public override void Dispose()
        {
            // Null when the test saved no preset, as in MissingPresetFileLoadsNothing.
            if (_presetFile != null)
            {
                File.Delete(_presetFile);
            }
            base.Dispose();
        }

        [Fact]
        public async Task UserPresetIsSavedAndLoadedAgainFromItsFile()
        {
            AuroraImageDocument document = await OpenImage();
            document.FiltersService.UpdateEffect("Exposure", Effect(document, "Exposure", "Exposure"), 1.5);
            document.FiltersService.UpdateEffect("Dehaze", Effect(document, "Dehaze", "Amount"), 40);
            // The GUID suffix makes the name unique, so Single matches exactly this preset among
            // any others in the list.
            string name = "Warm " + Guid.NewGuid().ToString("N");

            document.PresetsService.SavePreset(name);

            IFiltersGroupDTO saved = document.PresetsService.GetGroupPreset(2).Single(p => p.Name == name);
            // The path is stored before any assertion, so Dispose still deletes the file if a
            // later check fails.
            _presetFile = saved.PresetFilePath;
            Assert.True(File.Exists(_presetFile));
            // Both effects go back to 0. After that, the 1.5 and 40 checked after SetPreset can
            // only have come from the file.
            document.FiltersService.UpdateEffect("Exposure", Effect(document, "Exposure", "Exposure"), 0);
            document.FiltersService.UpdateEffect("Dehaze", Effect(document, "Dehaze", "Amount"), 0);

            IFiltersGroupDTO loaded = document.PresetsService.UpdatePresetFromFile(_presetFile, name, 2);
            document.PresetsService.SetPreset(loaded);

            // Reloading the saved file must give the same preset identity, not a new one.
            Assert.Equal(saved.Uuid, loaded.Uuid);
            Assert.Equal(1.5, Effect(document, "Exposure", "Exposure").Value);
            Assert.Equal(40, Effect(document, "Dehaze", "Amount").Value, 4);
            // Vignette was never changed, so the preset must leave it at 0.
            Assert.Equal(0, Effect(document, "Vignette", "Amount").Value);
        }

        /// <summary>
        /// A user preset file kept in a folder of its own, not in a saved preset's Contents
        /// folder, is deleted alone: the other user presets stay.
        /// </summary>
        [Fact]
        public async Task UserPresetFileInAFolderOfItsOwnIsDeletedAlone()
        {
            AuroraImageDocument document = await OpenImage();
            string name = "Kept " + Guid.NewGuid().ToString("N");
            document.PresetsService.SavePreset(name);
            _presetFile = document.PresetsService.GetGroupPreset(2).Single(p => p.Name == name).PresetFilePath;
            // Three GetDirectoryName calls climb from the preset file to its great-grandparent
            // folder. For example, .../A/B/C/p.maup gives .../A, and the copy goes into a new
            // folder directly under it.
            string users = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(_presetFile)));
            string flat = Path.Combine(users, "Folder " + Guid.NewGuid().ToString("N"), "Flat.maup");
            Directory.CreateDirectory(Path.GetDirectoryName(flat));
            File.Copy(_presetFile, flat);

            try
            {
                // The copy is loaded first to get a preset object for it. Deleting that object
                // must remove only the copy; the saved preset's own file has to remain.
                document.PresetsService.DeletePreset(document.PresetsService.UpdatePresetFromFile(flat, "Flat", 2));

                Assert.False(File.Exists(flat));
                Assert.True(File.Exists(_presetFile));
            }
            finally
            {
                // The finally block removes the test's folder whether or not the delete worked.
                // The existence check covers a folder that is already gone.
                if (Directory.Exists(Path.GetDirectoryName(flat)))
                {
                    Directory.Delete(Path.GetDirectoryName(flat), true);
                }
            }
        }

        [Fact]
        public async Task MissingPresetFileLoadsNothing()
        {
            AuroraImageDocument document = await OpenImage();
            // The count is taken before the failed load, so the check below shows the load added
            // no entry.
            int userPresets = document.PresetsService.GetGroupPreset(2).Count();

            Assert.Null(document.PresetsService.UpdatePresetFromFile(Path.Combine(Folder, "missing.maup"), "missing", 2));
            Assert.Equal(userPresets, document.PresetsService.GetGroupPreset(2).Count());
        }
    }
}
