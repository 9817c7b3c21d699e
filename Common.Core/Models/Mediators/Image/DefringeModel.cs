/*
 * Applies a defringe value to the current layer through SetDefringe. It is enabled only when that
 * layer's type is Raw. A missing document or layer makes the comparison false. Execute assumes
 * both exist.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Mediators.Image
{
    public abstract class DefringeModel : ParametricCommandMediator<double>
    {
        protected abstract IImageDocument GetCurrentDocument();

        public override void Execute(double value)
        {
            var document = GetCurrentDocument();
            document.LayersManager.SetDefringe(document.LayersManager.CurrentLayer.ID, value);
        }

        public override bool CanExecute()
        {
            var currentLayer = GetCurrentDocument()?.LayersManager.CurrentLayer;
            return currentLayer?.LayerType == LayerTypeEnum.Raw;
        }
    }
}
