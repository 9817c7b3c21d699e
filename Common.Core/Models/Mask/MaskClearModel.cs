/*
 * Clears the current layout's mask through MasksService.ClearMask. It is disabled when that layout
 * has no mask; otherwise the base rules decide.
 */
using System;
using Common.Core.Interfaces;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Mask
{
    public abstract class MaskClearModel : MaskBaseModel
    {
        protected override Action<uint> GetMaskOperation()
        {
            return GetCurrentDocument().MasksService.ClearMask;
        }

        public override bool CanExecute()
        {
            if (GetCurrentDocument().LayersManager.CurrentLayout.Mask == null)
            {
                return false;
            }

            return base.CanExecute();
        }
    }
}
