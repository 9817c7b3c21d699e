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

            string name = AskName("Save Filters Preset".Translate());
            if (name == null) return;

            presetsService.SavePreset(name);
        }

        /// <summary>
        /// Asks for a name in the name dialog under the given title; null when the dialog is
        /// cancelled or the name is empty.
        /// </summary>
        internal static string AskName(string title)
        {
            var dialog = new RenamePresetDialog();
            dialog.Title = title;
            dialog.RenameButton.Content = "Save".Translate();
            dialog.SetPositionToCeterWindow(Application.Current.MainWindow);
            dialog.SetFocusToTextBox();
            dialog.ShowDialog();

            if (dialog.IsDiagResultOk == false ||
                string.IsNullOrWhiteSpace(dialog.NamePreset)) return null;

            return dialog.NamePreset;
        }
    }
}
