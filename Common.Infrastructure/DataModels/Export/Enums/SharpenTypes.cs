/*
 * Export sharpening strengths, from None at zero to High at three.
 */
using System;

namespace Common.Infrastructure.DataModels.Export.Enums
{
    [Serializable]
    public enum SharpenTypes
    {
        None,
        Low,
        Medium,
        High
    }
}
