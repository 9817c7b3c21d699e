/*
 * Keeps only the given preset's Uuid; a null preset throws when its Uuid is read.
 */
using Common.Core.Interfaces.Filters;


namespace Common.Core.DataModels.Parameters
{
    public class PresetAddedParamters
    {
        public string Uuid { get; private set; }

        public PresetAddedParamters(
            IFiltersGroupDTO preset)
        {
            Uuid = preset.Uuid;
        }
    }
}
