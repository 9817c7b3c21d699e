/*
 * Base for rotation commands. Rotation is disabled whenever the current plugin is PlistIdentify,
 * and subclasses combine this check with their own.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Mediators.Base;
using Common.Plugin;
using Common.Plugin.Enums;

namespace Common.Core.Models.Mediators.Image
{
    public abstract class BaseRotateModel : CommandMediator
    {
        protected abstract IImageDocument GetCurrentDocument();

        public override bool CanExecute()
        {
            bool isPluginMode = PluginHelper.Instance.CurrentPlugin == PluginEnum.PlistIdentify;

            return !isPluginMode;
        }
    }
}
