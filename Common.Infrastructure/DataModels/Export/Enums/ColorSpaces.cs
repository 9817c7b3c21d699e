/*
 * Export color space choices, numbered from zero in declaration order.
 */
using System;
namespace Common.Infrastructure.DataModels.Export.Enums
{
    [Serializable]
    public enum ColorSpaces
    {
        sRGB,
        AdobeRGB,
        ProPhotoRGB
    }
}
