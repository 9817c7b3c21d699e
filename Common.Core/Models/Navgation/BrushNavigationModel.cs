/*
 * Switches to the Brush module. It is enabled when Brush is not already open and the current
 * module is one the base class lets the user leave.
 */
using Common.Core.Models.Navgation.Base;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Navgation
{
    public class BrushNavigationModel : NavigateToModeModelBase
    {
        public override void Execute()
        {
            Navigate(NavigationToViewEnum.Brush);
        }

        public override bool CanExecute()
        {
            return CanNavigateToModule(NavigationToViewEnum.Brush);
        }
    }
}
