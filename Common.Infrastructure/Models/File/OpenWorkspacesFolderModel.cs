using System.Diagnostics;
using System.IO;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Models.File
{
    /// <summary>
    /// Opens the Data\Workspaces folder under the application settings folder with Process.Start
    /// when that folder exists; if it does not exist, the command does nothing.
    /// </summary>
    class OpenWorkspacesFolderModel : CommandMediator
    {
        public override void Execute()
        {
            string path = Path.Combine(ApplicationHelper.Instance.AppSettingsFolder, "Data", "Workspaces");

            if (Directory.Exists(path))
            {
                Process.Start(path);
            }
        }
    }
}
