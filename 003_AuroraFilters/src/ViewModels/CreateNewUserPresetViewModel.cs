using System.Windows;
using Aurora.Filters.Models;
using Common.Core.Services;
using Common.Localizer.Helpers;
using Common.PresetsList.UserControls;

namespace Aurora.Filters.ViewModels
{
    /// <summary>
    /// Asks for the name of a new user preset and saves the current filters under it.
    /// </summary>
    public class CreateNewUserPresetViewModel
    {
        /// <summary>
        /// Does nothing while the panel has no services yet (before the first filters group of the
        /// current layer arrived). Cancel or an empty name save nothing.
        /// </summary>
        public void ShowWindow(PresetsService presetsService, FiltersGroupModel filtersGroupModel)
        {
            if (presetsService == null || filtersGroupModel == null)
            {
                return;
            }

            var dialog = new RenamePresetDialog();
            dialog.Title = "Save Filters Preset".Translate();
            dialog.RenameButton.Content = "Save".Translate();
            dialog.SetPositionToCeterWindow(Application.Current.MainWindow);
            dialog.SetFocusToTextBox();
            dialog.ShowDialog();

            if (dialog.IsDiagResultOk == false ||
                string.IsNullOrWhiteSpace(dialog.NamePreset)) return;

            presetsService.SavePreset(dialog.NamePreset);
        }
    }
}
