/*
 * Builds the list of preset groups a user can see and answers lookups on it by name or id. The
 * constructor fills two lists: the built-in groups, some of them only when a permission is
 * enabled, and four fixed entries that are kept apart from groups added later. Every lookup
 * searches the main list first and then the fixed list. Two static switches map each group enum
 * value to a folder name and to a resource name.
 */
using System.Collections.Generic;
using System.Linq;

using Common.Core.DataModels;
using Common.Core.Interfaces;

using Common.Localizer.Helpers;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;

namespace Common.Core.Storages
{
    /// <summary>
    /// Both lists are filled only in the constructor and changed afterwards only through Add and
    /// Remove, so group ids and names are fixed once the object is built.
    /// </summary>
    public class AuroraGroupPresetNamesCollection : IGroupPresetNamesCollection
    {
        #region Fields
        /// <summary>
        /// Built-in groups plus any groups added through the public Add; this is the only list that
        /// Add and Remove change.
        /// </summary>
        private readonly List<GroupPreset> _data;
        /// <summary>
        /// The four fixed entries; ids are never generated for this list, and Remove never looks in
        /// it.
        /// </summary>
        private readonly List<GroupPreset> _fixedData;
        #endregion

        #region Properties
        /// <summary>
        /// Untranslated keys of the fixed groups; GetGroupDsplayName compares against these exact
        /// strings to decide whether to translate.
        /// </summary>
        private string _groupNameAll => "All Presets";
        private string _groupNameFavorite => "Favorite";
        private string _groupNameUser => "User Presets";
        private string _groupNameMore => "Get More Presets...";
        #endregion

        public AuroraGroupPresetNamesCollection()
        {
            _data = new List<GroupPreset>();
            _fixedData = new List<GroupPreset>();
            _data.Add(new GroupPreset((int)AuroraGroupPresets.Basic, GetGroupDsplayName("Basic"), true, false, false, GroupConvertToResourceName(AuroraGroupPresets.Basic), string.Empty));
            _data.Add(new GroupPreset((int)AuroraGroupPresets.Landscape, GetGroupDsplayName("Landscape"), true, false, false, GroupConvertToResourceName(AuroraGroupPresets.Landscape), string.Empty));
            _data.Add(new GroupPreset((int)AuroraGroupPresets.Realistic_HDR, GetGroupDsplayName("Realistic HDR"), true, false, false, GroupConvertToResourceName(AuroraGroupPresets.Realistic_HDR), string.Empty));
            _data.Add(new GroupPreset((int)AuroraGroupPresets.Architecture, GetGroupDsplayName("Architecture"), true, false, false, GroupConvertToResourceName(AuroraGroupPresets.Architecture), string.Empty));
            _data.Add(new GroupPreset((int)AuroraGroupPresets.Dramatic, GetGroupDsplayName("Dramatic"), true, false, false, GroupConvertToResourceName(AuroraGroupPresets.Dramatic), string.Empty));
            _data.Add(new GroupPreset((int)AuroraGroupPresets.Indoor, GetGroupDsplayName("Indoor"), true, false, false, GroupConvertToResourceName(AuroraGroupPresets.Indoor), string.Empty));

            // Each of the next three groups appears only when its permission is enabled, so the
            // contents of _data depend on the user's rights when the object is created.
            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.PermittedToCaptainKimoPreasets))
                _data.Add(new GroupPreset((int)AuroraGroupPresets.Captain_Kimo, GetGroupDsplayName("Alex Morgan Presets"), true, false, false, GroupConvertToResourceName(AuroraGroupPresets.Captain_Kimo), string.Empty));

            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.PermittedToSergioPreasets))
                _data.Add(new GroupPreset((int)AuroraGroupPresets.Serge_Ramelli, GetGroupDsplayName("Sam Rivers Presets"), true, false, false, GroupConvertToResourceName(AuroraGroupPresets.Serge_Ramelli), string.Empty));

            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.PermittedToTreyPreasets))
                _data.Add(new GroupPreset((int)AuroraGroupPresets.Trey_Ratcliffs_Volume_1, GetGroupDsplayName("Taylor Brooks Vol.1 Presets"), true, false, false, GroupConvertToResourceName(AuroraGroupPresets.Trey_Ratcliffs_Volume_1), string.Empty));

            // Each fixed entry's Name is the translated text, so a name lookup for these groups
            // must pass the translated string; list order (All, Favorite, User, More) differs from
            // id order and is the order GetAllGroupPresets returns.
            _fixedData.Add(new GroupPreset(1, GetGroupDsplayName(_groupNameAll), true, false, false, "all", string.Empty));
            _fixedData.Add(new GroupPreset(3, GetGroupDsplayName(_groupNameFavorite), true, false, false, "favorite", string.Empty));
            _fixedData.Add(new GroupPreset(2, GetGroupDsplayName(_groupNameUser), true, false, false, "user", string.Empty));
            _fixedData.Add(new GroupPreset(4, GetGroupDsplayName(_groupNameMore), true, false, false, "more", string.Empty));
        }

        private void Add(GroupPreset group)
        {
            _data.Add(group);
        }

        /// <summary>
        /// Searches _data before _fixedData, so a group in _data with the same name hides the fixed
        /// one; returns null if neither list has the name.
        /// </summary>
        public GroupPreset GetGroup(string groupName)
        {
            return _data.FirstOrDefault(x => x.Name == groupName) ?? _fixedData.FirstOrDefault(x => x.Name == groupName);
        }

        /// <summary>
        /// Only the four fixed keys are translated; any other name, such as "Landscape", comes back
        /// unchanged.
        /// </summary>
        public string GetGroupDsplayName(string name)
        {
            if (name == _groupNameAll || name == _groupNameFavorite || name == _groupNameUser || name == _groupNameMore)
                return name.Translate();

            return name;
        }

        /// <summary>
        /// Returns the new group's id, or -1 if _data already holds a group with that name; the
        /// name check does not look at the fixed entries.
        /// </summary>
        public int Add(string groupName, bool isStandartPreset, bool isHidden, bool isCanDelete, string pathToImage, string pathToPresetsGroup = "")
        {
            // The new id is one more than the highest id in _data; e.g. if the highest is 8, the
            // group gets 9, even if a lower id has been freed by Remove.
            int maxId = _data.Max(x => x.Id) + 1;

            if (_data.FirstOrDefault(x => x.Name == groupName) != null)
                return -1;

            _data.Add(new GroupPreset(maxId, groupName, isStandartPreset, isHidden, isCanDelete, pathToImage, pathToPresetsGroup));
            return maxId;
        }

        /// <summary>
        /// Matches by Id rather than by reference; Single throws if no group in _data has that id,
        /// which includes every fixed entry.
        /// </summary>
        public void Remove(GroupPreset group)
        {
            var dataItem = _data.Single(item => item.Id == group.Id);
            _data.Remove(dataItem);
        }

        /// <summary>
        /// Relies on GetGroupPreset finding the id in one of the two lists.
        /// </summary>
        public string ToString(int value)
        {
            return GetGroupPreset(value).Name;
        }

        /// <summary>
        /// Id lookup with the same order as GetGroup: _data first, then _fixedData, else null.
        /// </summary>
        public GroupPreset GetGroupPreset(int value)
        {
            return _data.FirstOrDefault(x => x.Id == value) ?? _fixedData.FirstOrDefault(x => x.Id == value);
        }

        /// <summary>
        /// Returns a new list, so callers can change it without touching either stored list.
        /// </summary>
        public IEnumerable<GroupPreset> GetAllGroupPresets()
        {
            List<GroupPreset> resultData = new List<GroupPreset>(_data);
            resultData.AddRange(_fixedData);
            return resultData;
        }

        /// <summary>
        /// Holds one entry per enum value, not just the groups present in _data, so
        /// permission-gated groups are listed here even when hidden.
        /// </summary>
        public Dictionary<int, string> GetMainDirectoryNames()
        {
            Dictionary<int, string> resultCollection = new Dictionary<int, string>();
            // Distinct keeps enum members that share a numeric value from being added twice, which
            // would make Dictionary.Add throw.
            foreach (AuroraGroupPresets group in System.Enum.GetValues(typeof(AuroraGroupPresets)).Cast<AuroraGroupPresets>().Distinct())
            {
                resultCollection.Add((int)group, GroupConvertToFolderName((int)group));
            }

            return resultCollection;
        }

        /// <summary>
        /// Values without a case map to an empty string.
        /// </summary>
        private static string GroupConvertToFolderName(int group)
        {
            switch ((AuroraGroupPresets)group)
            {
                case AuroraGroupPresets.Architecture:
                    return "Architecture";
                case AuroraGroupPresets.Basic:
                    return "Basic";
                case AuroraGroupPresets.Captain_Kimo:
                    return "Alex Morgan";
                case AuroraGroupPresets.Dramatic:
                    return "Dramatic";
                case AuroraGroupPresets.Indoor:
                    return "Indoor";
                case AuroraGroupPresets.Landscape:
                    return "Landscape";
                case AuroraGroupPresets.Realistic_HDR:
                    return "Realistic HDR";
                case AuroraGroupPresets.Serge_Ramelli:
                    return "Sam Rivers";
                case AuroraGroupPresets.Trey_Ratcliffs_Volume_1:
                    return "Taylor Brooks's Vol.1 Presets";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The result goes into the image-path slot of each built-in group; values without a case
        /// fall back to "icon".
        /// </summary>
        private static string GroupConvertToResourceName(AuroraGroupPresets group)
        {
            switch (group)
            {
                case AuroraGroupPresets.Architecture:
                    return "architecture";
                case AuroraGroupPresets.Basic:
                    return "basic";
                case AuroraGroupPresets.Captain_Kimo:
                    return "alex_morgan";
                case AuroraGroupPresets.Dramatic:
                    return "dramatic";
                case AuroraGroupPresets.Indoor:
                    return "indoor";
                case AuroraGroupPresets.Landscape:
                    return "landscape";
                case AuroraGroupPresets.Realistic_HDR:
                    return "realistic_hdr";
                case AuroraGroupPresets.Serge_Ramelli:
                    return "sam_rivers";
                case AuroraGroupPresets.Trey_Ratcliffs_Volume_1:
                    return "taylor_brooks_Volume_1";
                default:
                    return "icon";
            }
        }
    }
}
