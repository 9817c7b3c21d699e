/*
 * The provider hands out a names collection, which AppStorages passes to PresetsStorage once, when
 * that storage is first built.
 */
using System.Collections.Generic;
using Common.Core.DataModels;

namespace Common.Core.Interfaces
{
	public interface IGroupPresetDataProvider
	{
		IGroupPresetNamesCollection GetGroupPresetNamesCollection();
	}

	public interface IGroupPresetNamesCollection
	{
		void Remove(GroupPreset group);
		int Add(string groupName, bool isStandartPreset, bool isHidden, bool isCanDelete, string pathToImage, string pathToPresetsGroup);
		IEnumerable<GroupPreset> GetAllGroupPresets();
		GroupPreset GetGroupPreset(int value);
		Dictionary<int, string> GetMainDirectoryNames();
		GroupPreset GetGroup(string groupName);
		string GetGroupDsplayName(string name);
	}
}
