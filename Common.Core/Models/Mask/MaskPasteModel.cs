/*
 * Pastes into the current layout's mask through MasksService.PasteMask, under the base enabling
 * rules.
 */
using System;
using Common.Core.Interfaces;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Mask
{
    public abstract class MaskPasteModel : MaskBaseModel
    {
        protected override Action<uint> GetMaskOperation()
        {
            return GetCurrentDocument().MasksService.PasteMask;
        }
    }
}
