/*
 * Base for export commands. CanExecute allows execution only in eleven editing modules; any other
 * current module, including one not named in the switch, gives false.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Files
{
    public abstract class FileExportModel : CommandMediator
    {
        
        public override bool CanExecute()
        {
            bool b = false;
            // The current module is queried on every call, so the result follows navigation
            // without caching.
            switch (NavigationManager.Instance.GetCurrentModule())
            {
                case NavigationToViewEnum.Develop:
                case NavigationToViewEnum.Effects:
                case NavigationToViewEnum.Light:
                case NavigationToViewEnum.Color:
                case NavigationToViewEnum.BlackWhite:
                case NavigationToViewEnum.Infrared:
                case NavigationToViewEnum.Portrait:
                case NavigationToViewEnum.Creative:
                case NavigationToViewEnum.Detail:
                case NavigationToViewEnum.Replace:
                case NavigationToViewEnum.Macro:
                    b = true;
                    break;
            }
            return b;
        }
    }
}
