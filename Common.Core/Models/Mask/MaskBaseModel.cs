/*
 * Base command for mask actions on the current document. Execute passes the current layout's ID to
 * the subclass's operation, skipping it when that operation is null, and then refreshes that
 * layout's mask through LayerMaskUpdate. CanExecute requires a current layer. It is false only
 * when the current layout is the current layer and that layer is the base layer.
 */
using System;
using Common.Core.Interfaces;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Mask
{
    public abstract class MaskBaseModel : CommandMediator
    {
        protected abstract IImageDocument GetCurrentDocument();

        protected abstract Action<uint> GetMaskOperation();

        public override void Execute()
        {
            var document = GetCurrentDocument();
            GetMaskOperation()?.Invoke(document.LayersManager.CurrentLayout.ID);
            document.LayersManager.LayerMaskUpdate(document.LayersManager.CurrentLayout.ID, false);
        }

        public override bool CanExecute()
        {
            var document = GetCurrentDocument();

            if (document?.LayersManager?.CurrentLayer == null)
            {
                return false;
            }

            if (IsCurrentLayoutFilter(document))
            {
                return true;
            }

            if (document?.LayersManager?.CurrentLayer?.IsBaseLayer != true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the current layout is a different object from the current layer, as when a
        /// filter layout is selected.
        /// </summary>
        private static bool IsCurrentLayoutFilter(IImageDocument document)
        {
            return document.LayersManager.CurrentLayout != document.LayersManager.CurrentLayer;
        }
    }
}
