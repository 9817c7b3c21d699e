/*
 * Holds the workspaces the application knows: property-list files with the .lmws extension, read
 * from a folder beside the application and from a per-user folder under roaming application data.
 * Loaded and saved workspaces go into Workspaces, and a map from workspace identifier to file path
 * lets Delete remove the file as well. Save writes a new workspace as an XML property list built
 * from the visible filters of a group. Layer names are turned back into filter DTOs, with effects
 * and sub-filters, through the shared filters info catalogue, and the default workspace id is read
 * from and written back to CommonSettings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Core.MiplModels;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Settings;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Storages
{
    using Filters = Common.Infrastructure.Enums.Filters;
    public class WorkspacesList
    {

        #region identifiers

        /// <summary>
        /// Identifier of the fallback workspace used when a requested or default id is not loaded.
        /// </summary>
        public const string WsClearId = "empty";

        #endregion

        #region resourcePath

        /// <summary>
        /// Per-user folder under roaming ApplicationData, named after the resource assembly; the
        /// path is recomputed on each access.
        /// </summary>
        private string _userWorkspacesDirectory
        {
            get
            {
                var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                return Path.Combine(appDataPath, Application.ResourceAssembly.GetName().Name, "Data\\Workspaces\\");
            }
        }

        private string _standardWorkspacesDirectory
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data\\Workspaces\\"); }
        }

        private string _workspaceFileExtension = ".lmws";

        #endregion

        public List<WorkspaceInfo> Workspaces { get; private set; }

        /// <summary>
        /// Maps a workspace identifier to the file it was loaded from or saved to. Workspaces added
        /// through the public stream overload of Load get no entry, so Delete can only drop them
        /// from the list.
        /// </summary>
        private Dictionary<string, string> _wsIdPathesDictionary;

        /// <summary>
        /// Creating the user folder up front lets Save open its file there without checking.
        /// </summary>
        internal WorkspacesList()
        {
            Workspaces = new List<WorkspaceInfo>();
            _wsIdPathesDictionary = new Dictionary<string, string>();
            if (!Directory.Exists(_userWorkspacesDirectory))
            {
                Directory.CreateDirectory(_userWorkspacesDirectory);
            }
        }

        /// <summary>
        /// Standard workspaces are read before user ones, and both are appended. If both folders
        /// hold the same identifier, both entries stay in Workspaces and GetWorkspace returns the
        /// standard one, while the path map keeps the user file.
        /// </summary>
        public void LoadWorkspaces()
        {
            LoadFromFolder(_standardWorkspacesDirectory, true);
            LoadFromFolder(_userWorkspacesDirectory, false);
        }

        /// <summary>
        /// Any exception while parsing or building the workspace is swallowed, and nothing is
        /// added.
        /// </summary>
        public void Load(Stream stream, bool isStandard = false)
        {
            try
            {
                var node = PList.Load(stream) as DictionaryNode;
                Workspaces.Add(new WorkspaceInfo(node, isStandard));
            }
            catch(Exception) { }
        }

        /// <summary>
        /// Returns null instead of throwing, so the file loader can skip unreadable files.
        /// </summary>
        private WorkspaceInfo Read(Stream stream, bool isStandard = false)
        {
            try
            {
                return new WorkspaceInfo(PList.Load(stream) as DictionaryNode, isStandard) ;
            }
            catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The file name has invalid path characters replaced by "_" and is passed through
        /// GetNoOverwriteFileName, while the workspace keeps the name as given. Only non-hidden
        /// filters are stored, by name. The list and path map are updated only after the file is
        /// created and written; exceptions from either step reach the caller.
        /// </summary>
        public string Save(string workspaceName, IFiltersGroupDTO filtersGroup)
        {
            var correctName = ImageFileTypes.RemoveInvalidFilePathCharacters(workspaceName, "_");
            var path = ImageFileTypes.GetNoOverwriteFileName(Path.Combine(_userWorkspacesDirectory,
                                correctName + _workspaceFileExtension));

            var filterNames = filtersGroup.Filters
                .Where(f => !f.IsHidden)
                .Select(filter => FilterNamesCollection.ToFiltersName(filter.FilterType))
                .ToList();

            var workspace = new WorkspaceInfo(workspaceName, filterNames);

            using (var stream = File.Create(path))
            {
                PList.Save(workspace.GetDictionaryNode(), stream, PListFormat.Xml);
                Workspaces.Add(workspace);
                AddOrUpdateWsPath(workspace.Identifier, path);
            }

            return workspace.Identifier;
        }

        /// <summary>
        /// Returns false only for an unknown id. Once the entry is removed from the list, the
        /// result is true even if deleting the file fails, because that exception is swallowed.
        /// </summary>
        public bool Delete(string workspaceId)
        {
            var ws = GetWorkspace(workspaceId);
            if (ws == null)
            {
                return false;
            }

            Workspaces.Remove(ws);

            if (_wsIdPathesDictionary.ContainsKey(workspaceId))
            {
                var fileName = _wsIdPathesDictionary[workspaceId];
                if (File.Exists(fileName))
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch (Exception)
                    {
                    }
                }

                _wsIdPathesDictionary.Remove(workspaceId);
            }

            return true;
        }

        public WorkspaceInfo GetWorkspace(string workspaceId)
        {
            return Workspaces.FirstOrDefault(ws => ws.Identifier == workspaceId);
        }

        /// <summary>
        /// Falls back from the settings default to the "empty" workspace and then to the first
        /// loaded one, and writes the choice back to settings, so a stale default is replaced. With
        /// no workspaces loaded, both the stored default and the result become null.
        /// </summary>
        public string GetDefaultWorkspaceId()
        {

            var defaultId = CommonSettings.Instance.DefaultWorkspaceId;
            var initWorkspace = GetWorkspace(defaultId) ??
                                GetWorkspace(WsClearId) ?? Workspaces.FirstOrDefault();
            SetDefaultWorkspaceId(initWorkspace?.Identifier);

            return initWorkspace?.Identifier;
        }

        public void SetDefaultWorkspaceId(string workspaceId)
        {
            CommonSettings.Instance.DefaultWorkspaceId = workspaceId;
        }

        /// <summary>
        /// Builds one filter per layer identifier in workspace order. Segmentation filters are
        /// dropped unless the permission allowing workspace settings changes is enabled. The new
        /// group has only Filters set.
        /// </summary>
        public IFiltersGroupDTO GetWorkspaceFiltersGroup(WorkspaceInfo workspace, LayerTypeEnum layerTypeEnum, bool isRaw)
        {
            List<IFilterDTO> filters = new List<IFilterDTO>();
            // Names unknown to the filter info catalogue are skipped.
            workspace.IdentifierLayers.ForEach(x => filters.Add(AddFilter(x, layerTypeEnum, isRaw)));
            filters.RemoveAll(f => f == null);

            if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.WorkspaceSettingsChangingAllowed))
            {
                filters.RemoveAll(f => f.FilterType == Filters.Segmentation);
            }

            return new FiltersGroupDTO() { Filters = filters };
        }

        /// <summary>
        /// An unknown id falls back to the "empty" workspace; the overload above needs a non-null
        /// workspace, so one of the two must be loaded.
        /// </summary>
        public IFiltersGroupDTO GetWorkspaceFiltersGroup(string workspaceId, LayerTypeEnum layerTypeEnum, bool isRaw)
        {
            var ws = GetWorkspace(workspaceId) ?? GetWorkspace(WsClearId);

            return GetWorkspaceFiltersGroup(ws, layerTypeEnum, isRaw);
        }

        private void LoadFromFolder(string directory, bool isStandard)
        {
            if (!Directory.Exists(directory))
            {
                return;
            }

            // Only files directly in the folder whose name ends in the workspace extension are
            // read.
            var filePathList = Directory.GetFiles(directory, "*" + _workspaceFileExtension);
            foreach (var file in filePathList)
            {
                Load(file, isStandard);
            }
        }

        /// <summary>
        /// Missing or unparsable files are skipped; a loaded workspace also records its file path
        /// for Delete.
        /// </summary>
        private void Load(string file, bool isStandard = false)
        {
            if (!File.Exists(file))
            {
                return;
            }

            using (var stream = File.OpenRead(file))
            {
                var ws = Read(stream, isStandard);
                if (ws == null)
                {
                    return;
                }

                Workspaces.Add(ws);
                AddOrUpdateWsPath(ws.Identifier, file);
            }
        }

        /// <summary>
        /// A later file with the same identifier overwrites the stored path.
        /// </summary>
        private void AddOrUpdateWsPath(string workspaceId, string file)
        {
            if (_wsIdPathesDictionary.ContainsKey(workspaceId))
            {
                _wsIdPathesDictionary[workspaceId] = file;
            }
            else
            {
                _wsIdPathesDictionary.Add(workspaceId, file);
            }
        }

        private static void OutputLogInfo(IFiltersGroupDTO filtersGroup, WorkspaceInfo workspace)
        {
            var i = 0;

            filtersGroup.Filters.ToList().ForEach(x =>
            {
                x.Effects.ForEach(y =>
                {
                    var effectDto = (IEffectMIPL)y;
                });
                i++;
            });
        }

        /// <summary>
        /// Returns null when the catalogue has no entry for the name; the caller removes those
        /// nulls.
        /// </summary>
        private static IFilterDTO AddFilter(string filterName, LayerTypeEnum layerTypeEnum, bool isRaw)
        {
            var filterInfo = Common.Core.Containers.AppStorages.FiltersInfo.GetAdjustmentLayerInfoByFilterName(filterName);
            if (filterInfo == null)
            {
                return null;
            }
            return AddFilter(filterInfo, layerTypeEnum, isRaw);
        }

        /// <summary>
        /// Raw layers use NameRaw as the display name when it is non-empty. Effects depend on both
        /// layer type and raw mode, and child infos become sub-filters through the same method, so
        /// nesting follows the catalogue.
        /// </summary>
        private static IFilterDTO AddFilter(AdjustmentLayerInfo filterInfo, LayerTypeEnum layerTypeEnum, bool isRaw)
        {
            string filterName = filterInfo.Name;
            if (isRaw && !String.IsNullOrEmpty(filterInfo.NameRaw))
            {
                filterName = filterInfo.NameRaw;
            }
            var filter = new FilterDTO(
                FilterNamesCollection.ToFilterNamesEnum(filterInfo.Identifier),
                filterName, 0u, 0u, false);

            var effectsDTO = filterInfo.GetEffects(layerTypeEnum, isRaw);
            
            filter.Effects = GetEffects(effectsDTO);

            filter.SubFilters = GetSubFilters(filterInfo.Child, layerTypeEnum, isRaw);
            return filter;
        }
        
        /// <summary>
        /// GroupBy keeps keys in order of first appearance, so effects A1, B1, A2 come out as A1,
        /// A2, B1. Each effect is cloned so the returned DTOs are not shared with the catalogue.
        /// </summary>
        private static List<IEffectDTO> GetEffects(List<EffectDTO> effectsDTO)
        {
            var effects = new List<IEffectDTO>();

            var effectGroup = effectsDTO.GroupBy(p => p.EffectName, x => x);

            foreach (var effectNameGroup in effectGroup)
            {
                CommonWrapper.GetEffectParameters(effectNameGroup.Key);
            
                foreach (var item in effectNameGroup)
                {
                    EffectDTO effect = (EffectDTO) item.Clone();
                    effects.Add(effect);
                }
            }
            return effects;
        }

        /// <summary>
        /// A null child list gives null SubFilters rather than an empty list.
        /// </summary>
        private static List<IFilterDTO> GetSubFilters(List<AdjustmentLayerInfo> subFilters,
            LayerTypeEnum layerTypeEnum, bool isRaw)
        {
            if (subFilters == null)
            {
                return null;
            }
            var result = new List<IFilterDTO>();
            foreach (var item in subFilters)
            {
                result.Add(AddFilter(item, layerTypeEnum, isRaw));
            }

            return result;
        }
    }
}
