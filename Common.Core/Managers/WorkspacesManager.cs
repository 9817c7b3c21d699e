/*
 * Wraps the static WorkspacesList store and tells the UI when the list changes. Saving always
 * raises the list-changed notification. Deleting raises it only when WorkspacesList.Delete reports
 * success. Setting the default raises none.
 */
using static Common.Core.Containers.AppStorages;
using Common.Core.Controllers;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;
using Prism.Events;
using System.Windows.Media.Animation;
using System.Windows;

namespace Common.Core.Managers
{
    public class WorkspacesManager
    {
        private IEventAggregator _eventAggregator;
        private UIController _uiController;

        public WorkspacesManager(UIController uiController)
        {
            _uiController = uiController;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }
        
        public string SaveWorkspace(string newWorkspaceName, IFiltersGroupDTO filtersGroup)
        {
            // Returns the name reported by WorkspacesList.Save rather than the requested name.
            string name = WorkspacesList.Save(newWorkspaceName, filtersGroup);
            _uiController.RaiseWorkspacesListChanged();
            return name;
        }

        public void DeleteWorkspace(string workspaceId)
        {
            if (WorkspacesList.Delete(workspaceId))
            {
                _uiController.RaiseWorkspacesListChanged();
            }
        }

        public void SetDefaultWorkspace(string workspaceId)
        {
            WorkspacesList.SetDefaultWorkspaceId(workspaceId);
        }
    }
}
