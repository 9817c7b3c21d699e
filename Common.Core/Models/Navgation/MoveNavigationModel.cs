/*
 * Switches to the Move module. It is enabled when Move is not already open and the current module
 * is one the base class lets the user leave.
 */
using Common.Core.Models.Navgation.Base;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Navgation
{
    public class MoveNavigationModel : NavigateToModeModelBase
    {
        public override void Execute()
        {
            Navigate(NavigationToViewEnum.Move);
        }

        public override bool CanExecute()
        {
            return CanNavigateToModule(NavigationToViewEnum.Move);
        }
    }
}
