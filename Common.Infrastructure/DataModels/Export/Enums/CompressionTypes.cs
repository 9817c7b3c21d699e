/*
 * Export compression choices. Default is an alias of None, at value zero.
 */
using System;

namespace Common.Infrastructure.DataModels.Export.Enums
{
    [Serializable]
    public enum CompressionTypes
    {
        None,
        LZW,
        PackBits,
        Default = None,
    }
}
