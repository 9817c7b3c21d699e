/*
 * Members take implicit values by position, so inserting one shifts every later number.
 */
namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Kinds of extra data an effect parameter can carry; None is the default.
    /// </summary>
    public enum OptionalDataTypes
    {
        None,
        ArrayReal,
        Image,
        ArrayParameter,
        String,
        NamedString,
        AdjustmentSetting,
        AlgorithmType,
        ArrayDouble,
        BufferImage,
        ColorList,
        CubeFile,
        CurvesTypeLumWithMaskFile,
        CustomOption,
        /// <summary>
        /// Default is 14 here, not zero; the zero value is None.
        /// </summary>
        Default,
        DenoiseFile,
        FilterMask,
        FilterParamsContainerArrayValue,
        FilterParamsContainerArrayValueOrderPair,
        HistogramCurve,
        ImageFile,
        LUTFile,
        LensProfile,
        Level,
        LookupData,
        MaskFile,
        NoOptional = None,
        /// <summary>
        /// Counting restarts after the NoOptional alias, so this equals ArrayReal (1), and each
        /// later member repeats an earlier value, ending with Texture at 8.
        /// </summary>
        OptionalFileWithFileExtensionTxt,
        OptionalTexture,
        OriginalString,
        Particles,
        PreserveHSL,
        PreserveLumaColor,
        Style,
        Texture,
    }
}
