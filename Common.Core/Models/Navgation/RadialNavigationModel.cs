/*
 * Switches to the Radial module. It is enabled when Radial is not already open and the current
 * module is one the base class lets the user leave.
 */
using Common.Core.Models.Navgation.Base;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Navgation
{
    public class RadialNavigationModel : NavigateToModeModelBase
    {
        public override void Execute()
        {
            Navigate(NavigationToViewEnum.Radial);
        }

        public override bool CanExecute()
        {
            return CanNavigateToModule(NavigationToViewEnum.Radial);
        }
    }
}
