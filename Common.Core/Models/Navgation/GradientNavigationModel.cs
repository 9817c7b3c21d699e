/*
 * Switches to the Gradient module. It is enabled when Gradient is not already open and the current
 * module is one the base class lets the user leave.
 */
using Common.Core.Models.Navgation.Base;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Navgation
{
    public class GradientNavigationModel : NavigateToModeModelBase
    {
        public override void Execute()
        {
            Navigate(NavigationToViewEnum.Gradient);
        }

        public override bool CanExecute()
        {
            return CanNavigateToModule(NavigationToViewEnum.Gradient);
        }
    }
}
