/*
 * Implements the group preset provider by returning a fresh Aurora preset names collection on
 * every call.
 */
using Common.Core.Interfaces;
using Common.Core.Storages;

namespace Aurora.Core.Logics
{
    public class AuroraGroupPresetDataProvider : IGroupPresetDataProvider
    {
        public IGroupPresetNamesCollection GetGroupPresetNamesCollection()
        {
            return new AuroraGroupPresetNamesCollection();
        }
    }
}
