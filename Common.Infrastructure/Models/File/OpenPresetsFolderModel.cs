/*
 * Opens the Data\Presets\Users folder under the application settings folder with Process.Start
 * when that folder exists; if it does not exist, nothing happens.
 */
using System.Diagnostics;
using System.IO;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Models.File
{
    class OpenPresetsFolderModel : CommandMediator
    {
        public override void Execute()
        {
            string path = Path.Combine(ApplicationHelper.Instance.AppSettingsFolder, "Data", "Presets", "Users");

            if (Directory.Exists(path))
            {
                Process.Start(path);
            }
        }
    }
}
