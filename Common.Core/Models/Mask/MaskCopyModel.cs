/*
 * Copies the current layout's mask through MasksService.CopyMask. It is enabled only when the
 * document, layers manager, layout and mask all exist and the base rules allow it.
 */
using System;
using Common.Core.Interfaces;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Mask
{
    public abstract class MaskCopyModel : MaskBaseModel
    {
        protected override Action<uint> GetMaskOperation()
        {
            return GetCurrentDocument().MasksService.CopyMask;
        }

        public override bool CanExecute()
        {
            if (GetCurrentDocument()?.LayersManager?.CurrentLayout?.Mask == null)
            {
                return false;
            }

            return base.CanExecute();
        }
    }
}
