/*
 * Saves, deletes, applies and marks default workspaces for the current layer. SaveWorkspace saves
 * the current layer's filter group through WorkspacesManager, then applies the new workspace by
 * its returned identifier once its lock block has exited. SetWorkspace looks the workspace up in
 * AppStorages.WorkspacesList and skips it if it is already active and unchanged. Otherwise it
 * applies the workspace through the layers manager, records a history step and leaves any binding
 * view for ColorCorrection. The save, apply and default operations share one lock around their
 * current-layer reads.
 */
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;

namespace Common.Core.Services
{
    /// <summary>
    /// WorkspacesService.
    /// </summary>
    public class WorkspacesService
    {
        private History _history;
        private ILayersManager _layersManager;
        private WorkspacesManager _workspacesManager;
        /// <summary>
        /// Shared by SaveWorkspace, SetWorkspace and SetDefaultWorkspace so their current-layer
        /// checks and updates do not interleave.
        /// </summary>
        private object _syncObject;

        /// <summary>
        /// WorkspacesService constructor.
        /// </summary>
        public WorkspacesService(History history, 
            ILayersManager layersManager,
            WorkspacesManager workspacesManager)
        {
            _syncObject = new object();

            _history = history;
            _layersManager = layersManager;
            _workspacesManager = workspacesManager;
        }

        /// <summary>
        /// SaveActualWorkspace.
        /// Save workspace and add to list.
        /// </summary>
        public void SaveWorkspace(string newWorkspaceName)
        {
            var identification = string.Empty;

            lock (_syncObject)
            {
                var layer = _layersManager.CurrentLayer;
                if (layer == null)
                    return;

                // The manager returns the new workspace's identifier; an empty or null result
                // means nothing is applied afterwards.
                identification = _workspacesManager.SaveWorkspace(newWorkspaceName, layer.FiltersGroup);
            }

            if(!string.IsNullOrEmpty(identification))
            {
                // Runs after the lock block ends and makes the saved workspace the layer's active
                // one, with its own history step.
                SetWorkspace(identification);
            }
        }

        /// <summary>
        /// Deletes workspace with given ID.
        /// </summary>
        public void DeleteWorkspace(string workspaceId)
        {
            // Deletion is delegated entirely and records no history step.
            _workspacesManager.DeleteWorkspace(workspaceId);
        }

        /// <summary>
        /// Change actual workspace and set it on current layer.
        /// </summary>
        public void SetWorkspace(string workspaceId)
        {
            lock (_syncObject)
            {
                var layer = _layersManager.CurrentLayer;
                if (layer == null)
                    return;

                var workspacesList = AppStorages.WorkspacesList;

                WorkspaceInfo workspace = workspacesList.GetWorkspace(workspaceId);
                // An unknown ID is ignored with no change.
                if (workspace == null)
                    return;

                // Reselecting the layer's active workspace is skipped unless the layer has unsaved
                // workspace changes.
                if (layer.WorkspaceIdentifier == workspace.Identifier && !layer.IsWorkspaceChanged)
                    return;

                _layersManager.SetWorkspace(_layersManager.CurrentLayer.ID, workspaceId);

                var historyName = string.Format(TranslatorExtension.Translate("Workspace {0}: Selected"), workspace.Name);
                _history.AddStep(historyName);

                // The check runs after the workspace is applied and the step is recorded, while
                // still inside the lock.
                var actualModule = NavigationManager.Instance.GetCurrentModule();
                //change to ColorCorrection if a binding tab is open
                if (actualModule == NavigationToViewEnum.FilterBinding
                    || actualModule == NavigationToViewEnum.DisplayColorSpaceBinding
                    || actualModule == NavigationToViewEnum.DefaultColorSpaceBinding
                    || actualModule == NavigationToViewEnum.LegalizerBinding
                    || actualModule == NavigationToViewEnum.MaskBinding)
                {
                    NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.ColorCorrection);
                }
            }
        }

        /// <summary>
        /// Set current tab as default workspace.
        /// </summary>
        public void SetDefaultWorkspace()
        {
            lock (_syncObject)
            {
                var layer = _layersManager.CurrentLayer;
                if (layer == null)
                    return;

                // The default is set only when the layer's workspace identifier still resolves in
                // the stored list.
                if (AppStorages.WorkspacesList.GetWorkspace(layer.WorkspaceIdentifier) == null)
                    return;

                _workspacesManager.SetDefaultWorkspace(layer.WorkspaceIdentifier);
            }
        }
    }
}
