/*
 * Builds the option lists for the batch HDR ghost-reduction controls. Each method returns a new
 * collection that pairs enum values with labels translated when the list is built. Nothing is
 * cached or shared between calls.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;

namespace Common.BatchProcessing.Models.Settings
{
    /// <summary>
    /// Option lists of the batch HDR settings
    /// </summary>
    public class HDRSettingsModel
    {
        /// <summary>
        /// Four amounts, in ascending order from Low to Highest. The enum value is the key a
        /// selection binds to, and the translated string is what the list shows.
        /// </summary>
        public ObservableCollection<KeyValuePair<GhostReductionAmount, string>> GetGhostReductionAmounts()
        {
            return new ObservableCollection<KeyValuePair<GhostReductionAmount, string>>
            {
                new KeyValuePair<GhostReductionAmount, string>(GhostReductionAmount.Low, TranslatorExtension.Translate("Low")),
                new KeyValuePair<GhostReductionAmount, string>(GhostReductionAmount.Medium, TranslatorExtension.Translate("Medium")),
                new KeyValuePair<GhostReductionAmount, string>(GhostReductionAmount.High, TranslatorExtension.Translate("High")),
                new KeyValuePair<GhostReductionAmount, string>(GhostReductionAmount.Highest, TranslatorExtension.Translate("Highest"))
            };
        }

        /// <summary>
        /// Three exposure references, ordered from lowest to highest EV. The collection is rebuilt
        /// on every call, so each caller gets its own list.
        /// </summary>
        public ObservableCollection<KeyValuePair<EVReference, string>> GetGhostReductionReferences()
        {
            return new ObservableCollection<KeyValuePair<EVReference, string>>
            {
                new KeyValuePair<EVReference, string>(EVReference.LowestEV, TranslatorExtension.Translate("Lowest EV")),
                new KeyValuePair<EVReference, string>(EVReference.MediumEV, TranslatorExtension.Translate("Medium EV")),
                new KeyValuePair<EVReference, string>(EVReference.HighestEV, TranslatorExtension.Translate("Highest EV"))
            };
        }
    }
}
