/*
 * Validation results for a set of input files. Ok is 0 and the implicit checks run from 1 to 8,
 * then FilesNotFound, NotEnoughImages and UnsupportedEXIF take 9 to 11. Every other name is an
 * alias.
 */
namespace Common.Infrastructure.Enums
{
    public enum HDRPathesErrorEnum
    {
        Ok,
        NoFilesToOpen,
        Permission3Images,
        PermissionNoRaw,
        NotRecognizedFileFormat,
        DifferentExtensions,
        DifferentSize,
        DifferentOrientation,
        DifferentDepth,
        ColorDepth = DifferentDepth,
        FilesNotFound = 9,
        NoFiles = NoFilesToOpen,
        None = Ok,
        NotEnoughImages = 10,
        NotSupported = NotRecognizedFileFormat,
        RAW = PermissionNoRaw,
        UnsupportedEXIF = 11,
        WrongExtensions = DifferentExtensions,
        WrongOrientation = DifferentOrientation,
        WrongSize = DifferentSize,
    }
}
