/*
 * A single test opens a document under a new filters panel and adds a dodge and burn filter. It
 * then saves the workspace under a unique name and switches between Default and the saved entry in
 * the panel's menu, awaiting each rebuild of the filters. It ends by loading the stored workspaces
 * into a fresh list to show the save was persisted. The saved workspace is deleted in finally,
 * even when an assertion fails.
 */
using System;
using System.Linq;
using Aurora.Core.Documents;
using Aurora.Filters.ViewModels;
using Aurora.Filters.ViewModels.Filters;
using Common.Core.Storages;
using Common.MVVM.DataModels;
using Xunit;

namespace Tests.Filters
{
    /// <summary>
    /// Workspaces as the filters panel's menu offers them: each entry sets its workspace through
    /// the document's WorkspacesService.
    /// </summary>
    [Collection("Program")]
    public class WorkspacesTests
    {
        [Fact]
        public void WorkspaceChosenInTheMenuChangesTheFiltersShownAndASavedOneLoadsAgain()
        {
            ProgramHolders.Ensure();
            var panel = new FiltersGroupViewModel();
            AuroraImageDocument document = ProgramSetup.NewDocument();
            // The panel is ready when it has filters and its menu shows Default checked; the
            // filter count then is the baseline.
            ProgramSetup.WaitFor(() => panel.Filters != null && panel.PopupMenuFilter.Any(i => i.Name == "Default" && i.IsChecked), "the panel shows the default workspace");
            int defaultCount = panel.Filters.Count;
            document.FiltersService.AddFilter("DodgeBurnAdjustmentLayer", "DodgeBurnAdjustmentLayer");
            // A Guid suffix gives a name that no earlier run's workspace can share.
            string name = "Mine " + Guid.NewGuid().ToString("N");

            document.WorkspacesService.SaveWorkspace(name);
            // The workspace's identifier is read from the current layer after the save; it is used
            // both to load and to delete the workspace.
            string saved = document.LayersManager.CurrentLayer.WorkspaceIdentifier;
            try
            {
                ProgramSetup.WaitFor(() => panel.PopupMenuFilter.Any(i => i.Name == name && i.IsChecked), "the menu lists the saved workspace");

                Choose(panel, "Default");
                ProgramSetup.WaitFor(() => panel.Filters.Count == defaultCount, "the default workspace's filters are shown");
                Assert.DoesNotContain(panel.Filters, f => f is DodgeBurnViewModel);

                Choose(panel, name);
                ProgramSetup.WaitFor(() => panel.Filters.Count == defaultCount + 1, "the saved workspace's filters are shown");
                Assert.IsType<DodgeBurnViewModel>(panel.Filters.Last());

                // The stores loaded anew, as at the next start.
                var workspaces = (WorkspacesList)Activator.CreateInstance(typeof(WorkspacesList), true);
                // The non-public constructor gives a list that is not filled until LoadWorkspaces
                // reads the stores.
                workspaces.LoadWorkspaces();
                Assert.Equal(defaultCount + 1, workspaces.GetWorkspace(saved).IdentifierLayers.Count);
            }
            finally
            {
                document.WorkspacesService.DeleteWorkspace(saved);
            }
        }

        private static void Choose(FiltersGroupViewModel panel, string workspace)
        {
            // Single throws if the menu has no entry, or more than one, with that name; the entry
            // is its command's parameter.
            CommonMenuItem entry = panel.PopupMenuFilter.Single(i => i.Name == workspace);
            entry.Command.Execute(entry);
        }
    }
}
