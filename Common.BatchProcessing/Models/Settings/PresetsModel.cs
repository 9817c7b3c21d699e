using System.Collections.Generic;
using System.Linq;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Localizer.Helpers;

namespace Common.BatchProcessing.Models.Settings
{
    /// <summary>
    /// Preset groups and presets offered for batch processing
    /// </summary>
    public class PresetsModel
    {
        /// <summary>
        /// Id of the leading group that stands for "no preset"
        /// </summary>
        private const int NoPresetGroupId = 0;

        /// <summary>
        /// The "no preset" group followed by the visible preset groups.
        /// </summary>
        public IEnumerable<GroupPreset> GetPresetGroups()
        {
            var none = new GroupPreset(NoPresetGroupId, TranslatorExtension.Translate("None"), true, false, false, string.Empty);
            return new[] { none }.Concat(AppStorages.PresetsStorage.GetGroups().Where(g => !g.IsHidden && g.Id != NoPresetGroupId));
        }

        public IEnumerable<IFiltersGroupDTO> GetPresetsGroup(int groupId)
        {
            return AppStorages.PresetsStorage.GetPresetsGroup(groupId);
        }
    }
}
