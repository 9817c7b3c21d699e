/*
 * Shows masks by calling ShowMask(true). Execute is overridden, so no layout operation or
 * LayerMaskUpdate runs.
 */
using System;
using Common.Core.Interfaces;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Mask
{
    public abstract class MaskShowModel : MaskBaseModel
    {
        public override void Execute()
        {
            GetCurrentDocument().MasksService.ShowMask(true);
        }

        protected override Action<uint> GetMaskOperation()
        {
            return null;
        }
    }
}
