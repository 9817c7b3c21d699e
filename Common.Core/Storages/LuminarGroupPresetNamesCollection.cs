/*
 * Keeps an in-memory catalogue of preset groups in two lists: content groups with ids 5 to 16, the
 * last five added only when the app is both Luminar and Express, and fixed groups for all,
 * favorite, custom and more. Lookups by name or id search the content list first and fall back to
 * the fixed list, so a content group wins on a clash. Add and Remove change only the content list.
 * GetMainDirectoryNames maps enum values found among content ids to folder names.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Core.Storages
{
    public class LuminarGroupPresetNamesCollection : IGroupPresetNamesCollection
    {
        /// <summary>
        /// Content groups plus any added through Add; the only list that Add, Remove and
        /// GetMainDirectoryNames touch.
        /// </summary>
        private List<GroupPreset> _data;
        /// <summary>
        /// Built once in InitData and afterwards only read by lookups and GetAllGroupPresets.
        /// </summary>
        private List<GroupPreset> _fixedData;

        /// <summary>
        /// GetGroupDsplayName compares incoming names with these four exact strings, so they are
        /// the only names it passes to Translate.
        /// </summary>
        private string _groupNameAll
        {
            get { return "All Presets"; }
        }

        private string _groupNameFavorite
        {
            get { return "Favorite"; }
        }

        private string _groupNameUser
        {
            get { return "Custom"; }
        }

        private string _groupNameMore
        {
            get { return "Get More Presets..."; }
        }

        public LuminarGroupPresetNamesCollection()
        {
            // Application and permission flags are read here only, so later changes to them do not
            // alter the lists.
            InitData();
        }

        private void InitData()
        {
            _data = new List<GroupPreset>();

            // GetMainDirectoryNames finds groups by comparing Id with the enum's integer value, so
            // each id here must equal the value of the enum member used for its resource name.
            _data.Add(new GroupPreset(5, GetGroupDsplayName("Basic"), true, false, false, GroupConvertToResourceName(LuminarGroupPresets.basic), string.Empty));
            _data.Add(new GroupPreset(6, GetGroupDsplayName("Dramatic"), true, false, false, GroupConvertToResourceName(LuminarGroupPresets.dramatic), string.Empty));
            _data.Add(new GroupPreset(7, GetGroupDsplayName("Outdoor"), true, false, false, GroupConvertToResourceName(LuminarGroupPresets.outdoor), string.Empty));
            _data.Add(new GroupPreset(8, GetGroupDsplayName("Portrait"), true, false, false, GroupConvertToResourceName(LuminarGroupPresets.portrait), string.Empty));
            _data.Add(new GroupPreset(9, GetGroupDsplayName("Street"), true, false, false, GroupConvertToResourceName(LuminarGroupPresets.street), string.Empty));
            _data.Add(new GroupPreset(10, GetGroupDsplayName("Travel"), true, false, false, GroupConvertToResourceName(LuminarGroupPresets.travel), string.Empty));
            _data.Add(new GroupPreset(11, GetGroupDsplayName("Aerial Inspired by DJI"), true, false, false, GroupConvertToResourceName(LuminarGroupPresets.aerial), string.Empty));
            // These groups are inserted out of id order (14, 15, 12, 13, 16), and insertion order
            // is the order GetAllGroupPresets returns.
            if (ApplicationHelper.Instance.IsLuminar && ApplicationHelper.Instance.IsExpress)
            {
                _data.Add(new GroupPreset(14, GetGroupDsplayName("Analog Style"), true, false, false, GroupConvertToResourceName(LuminarGroupPresets.analog), string.Empty));
                _data.Add(new GroupPreset(15, GetGroupDsplayName("Lifestyle"), true, false, false, GroupConvertToResourceName(LuminarGroupPresets.lifestyle), string.Empty));
                _data.Add(new GroupPreset(12, GetGroupDsplayName("Accent – AI"), true, false, false, GroupConvertToResourceName(LuminarGroupPresets.aiaccent), string.Empty));
                _data.Add(new GroupPreset(13, GetGroupDsplayName("Corporate"), true, false, false, GroupConvertToResourceName(LuminarGroupPresets.corporate), string.Empty));
                _data.Add(new GroupPreset(16, GetGroupDsplayName("B&W Basic"), true, false, false, GroupConvertToResourceName(LuminarGroupPresets.bwbasic), string.Empty));
            }

            _fixedData = new List<GroupPreset>();
            // The stored Name is the translated text, so GetGroup must be given the translated
            // name to find a fixed group.
            _fixedData.Add(new GroupPreset(1, GetGroupDsplayName(_groupNameAll), true, false, false, "all", string.Empty));
            _fixedData.Add(new GroupPreset(3, GetGroupDsplayName(_groupNameFavorite), true, false, false, "favorite", string.Empty));

            // Without the SavePreset permission the custom group is absent, and GetGroupPreset(2)
            // then returns null.
            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.SavePreset))
                _fixedData.Add(new GroupPreset(2, GetGroupDsplayName(_groupNameUser), true, false, false, "user", string.Empty));

            _fixedData.Add(new GroupPreset(4, GetGroupDsplayName(_groupNameMore), true, false, false, "more", string.Empty));
        }

        private void Add(GroupPreset group)
        {
            _data.Add(group);
        }

        public GroupPreset GetGroup(string groupName)
        {
            // Exact, case-sensitive comparison; returns null when neither list has the name.
            return _data.FirstOrDefault(x => x.Name == groupName) ?? _fixedData.FirstOrDefault(x => x.Name == groupName);
        }

        public string GetGroupDsplayName(string name)
        {
            // For example "Favorite" is translated, while "Basic" is returned unchanged.
            if (name == _groupNameAll || name == _groupNameFavorite || name == _groupNameUser || name == _groupNameMore)
                return name.Translate();

            return name;
        }

        public int Add(string groupName, bool isStandartPreset, bool isHidden, bool isCanDelete, string pathToImage, string pathToPresetsGroup = "")
        {
            // The new id is the highest content id plus one, e.g. 16 gives 17 in Express and 11
            // gives 12 otherwise; fixed ids are not considered. Max throws
            // InvalidOperationException if every content group has been removed.
            var maxId = _data.Max(x => x.Id) + 1;
            // Duplicates are checked only against content names, so a fixed group's name can still
            // be added and GetGroup will then return the new group.
            var checkExists = _data.FirstOrDefault(x=>x.Name == groupName);
            if (checkExists != null)
                return -1;

            _data.Add(new GroupPreset(maxId, groupName, isStandartPreset, isHidden, isCanDelete, pathToImage, pathToPresetsGroup));
            return maxId;
        }

        /// <summary>
        ///     Removes the specified group.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <exception cref="System.InvalidOperationException">
        ///     This sequence or predicate contains more than one matching
        ///     element.
        /// </exception>
        public void Remove(GroupPreset group)
        {
            // Single also throws when no content group has this id, for example when a fixed group
            // is passed.
            var item = _data.Single(x => x.Id == group.Id);
            _data.Remove(item);
        }

        public string ToString(int value)
        {
            // An unknown id yields null here, so reading Name throws NullReferenceException.
            var group = GetGroupPreset(value);

            return group.Name;
        }

        public GroupPreset GetGroupPreset(int value)
        {
            return _data.FirstOrDefault(x => x.Id == value) ?? _fixedData.FirstOrDefault(x => x.Id == value);
        }

        public IEnumerable<GroupPreset> GetAllGroupPresets()
        {
            // A new list is returned, content groups first and fixed groups after, so callers
            // cannot change the internal lists through it.
            var localCollection = new List<GroupPreset>(_data);
            localCollection.AddRange(_fixedData);
            return localCollection;
        }

        public Dictionary<int, string> GetMainDirectoryNames()
        {
            var directoryNames = new Dictionary<int, string>();

            // Distinct drops enum members that share a numeric value, which would otherwise make
            // Dictionary.Add throw on a duplicate key.
            foreach (LuminarGroupPresets group in Enum.GetValues(typeof(LuminarGroupPresets)).Cast<LuminarGroupPresets>().Distinct())
            {
                // Groups added through Add are included only if their id happens to equal an enum
                // value.
                var isExists = _data.FirstOrDefault(x => x.Id == (int)group);
                if (isExists != null)
                    directoryNames.Add((int)group, GroupConvertToFolderName((int)group));
            }

            return directoryNames;
        }

        private static string GroupConvertToFolderName(int group)
        {
            // Values with no case here map to an empty string.
            switch (group)
            {
                case (int)LuminarGroupPresets.basic: return "Basic";
                case (int)LuminarGroupPresets.dramatic: return "Dramatic";
                case (int)LuminarGroupPresets.outdoor: return "Outdoor";
                case (int)LuminarGroupPresets.portrait: return "Portrait";
                case (int)LuminarGroupPresets.street: return "Street";
                case (int)LuminarGroupPresets.travel: return "Travel";
                case (int)LuminarGroupPresets.aerial: return "Aerial Inspired by DJI";
                case (int)LuminarGroupPresets.analog: return "Analog Style";
                case (int)LuminarGroupPresets.aiaccent: return "Accent – AI";
                case (int)LuminarGroupPresets.lifestyle: return "Lifestyle";
                case (int)LuminarGroupPresets.corporate: return "Corporate";
                case (int)LuminarGroupPresets.bwbasic: return "B&W Basic";
            }

            return string.Empty;
        }

        private static string GroupConvertToResourceName(LuminarGroupPresets group)
        {
            switch (group)
            {
                case LuminarGroupPresets.basic: return "luminar_basic";
                case LuminarGroupPresets.dramatic: return "luminar_dramatic";
                case LuminarGroupPresets.outdoor: return "luminar_outdoor";
                case LuminarGroupPresets.portrait: return "luminar_portrait";
                case LuminarGroupPresets.street: return "luminar_street";
                case LuminarGroupPresets.travel: return "luminar_travel";
                case LuminarGroupPresets.aerial: return "aerial_inspired_by_dji";
                case LuminarGroupPresets.analog: return "analog_style";
                case LuminarGroupPresets.corporate: return "corporate";
                case LuminarGroupPresets.aiaccent: return "accent_ai";
                case LuminarGroupPresets.lifestyle: return "the_life_style";
                case LuminarGroupPresets.bwbasic: return "bwbasic";
                default: break;
            }
            // Any enum value without a case falls back to "icon".
            return "icon";
        }
    }
}
