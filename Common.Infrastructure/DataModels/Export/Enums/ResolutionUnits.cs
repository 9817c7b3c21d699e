/*
 * Export resolution units. Inch is an alias of PixelsPerInch, at zero.
 */
using System;

namespace Common.Infrastructure.DataModels.Export.Enums
{
    [Serializable]
    public enum ResolutionUnits
    {
        PixelsPerInch,
        PixelsPerCentimetre,
        Inch = PixelsPerInch,
    }
}
