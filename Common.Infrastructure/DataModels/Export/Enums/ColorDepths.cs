/*
 * Export bit depth choices. Default shares the value 0 with Bpp8.
 */
using System;

namespace Common.Infrastructure.DataModels.Export.Enums
{
    [Serializable]
    public enum ColorDepths
    {
        Bpp8,
        Bpp16,
        Default = Bpp8,
    }
}
