namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Ok is the zero default. Each other value names one reason a bracket set was rejected.
    /// </summary>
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
        DifferentDepth
    }
}
