/*
 * Shared navigation for mode commands, delegating to the NavigationManager singleton. Subclasses
 * pass their own target module to Navigate and CanNavigateToModule. Navigation to the module
 * already open is always refused.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Navgation.Base
{
    public class NavigateToModeModelBase : CommandMediator
    {
        public virtual void Navigate(NavigationToViewEnum target)
        {
            NavigationManager.Instance.NavigateToModule(target);
        }

        public virtual bool CanNavigateToModule(NavigationToViewEnum target)
        {
            var currentModule = NavigationManager.Instance.GetCurrentModule();

            if (currentModule == target)
            {
                return false;
            }

            bool retVal = false;

            // The switch tests the module being left, not the target. Moving from Brush to Crop is
            // allowed, but moving from any module not listed here is refused, whatever the target.
            // The target itself is never checked against the list.
            switch (currentModule)
            {
                case NavigationToViewEnum.Workspace:
                case NavigationToViewEnum.Move:
                case NavigationToViewEnum.Brush:
                case NavigationToViewEnum.Gradient:
                case NavigationToViewEnum.Radial:
                case NavigationToViewEnum.Vignette:
                case NavigationToViewEnum.Masking:
                case NavigationToViewEnum.CloneStamp:
                case NavigationToViewEnum.Healing:
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.Eraser:
                case NavigationToViewEnum.Perspective:
                    retVal = true;

                    break;
                default:

                    break;
            }

            return retVal;
        }
    }
}
