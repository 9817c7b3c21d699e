/*
 * Sets the chromatic aberration amount on the current layer. It is enabled only when a current
 * layer exists, its type is Raw and its IsRaw flag is also true. Execute assumes the document and
 * layer exist.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Mediators.Image
{
    public abstract class RemoveChromaticAberrationModel : ParametricCommandMediator<double>
    {
        protected abstract IImageDocument GetCurrentDocument();

        public override void Execute(double value)
        {
            var document = GetCurrentDocument();
            document.LayersManager.SetChromaticAberration(document.LayersManager.CurrentLayer.ID, value);
        }

        public override bool CanExecute()
        {
            var currentLayer = GetCurrentDocument()?.LayersManager.CurrentLayer;
            return currentLayer != null && currentLayer.LayerType == LayerTypeEnum.Raw && currentLayer.IsRaw;
        }
    }
}
