/*
 * Switches to the Crop module under the base navigation rules.
 */
using System;
using System.Linq;
using Common.Core.Models.Navgation.Base;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Navgation
{
    public class CropNavigationModel : NavigateToModeModelBase
    {
        public override void Execute()
        {
            Navigate(NavigationToViewEnum.Crop);
        }

        public override bool CanExecute()
        {
            // Crop is also disabled when any command-line argument contains "photoshop", using a
            // case-sensitive match.
            return CanNavigateToModule(NavigationToViewEnum.Crop) &&
                   !Environment.GetCommandLineArgs().Any(a => a.Contains("photoshop"));
        }
    }
}
