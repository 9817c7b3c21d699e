namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// OK is zero, so a default value reads as no error.
    /// </summary>
    public enum DocumentErrorsEnum
    {
        OK = 0,
        ParsingError,
        PermissionRawError,
    }
}
