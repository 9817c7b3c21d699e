/*
 * Document open results. ParsingError and PermissionRawError are implicitly 1 and 2, the other
 * values are explicit, and success has four names.
 */
namespace Common.Infrastructure.Enums
{
    public enum DocumentErrorsEnum
    {
        OK = 0,
        ParsingError,
        PermissionRawError,
        FilesNotFound = 3,
        GetHistoryStepError = 4,
        NoError = OK,
        NoFiles = 5,
        None = OK,
        OpenRawError = 6,
        Raw = PermissionRawError,
        Success = OK,
        Unknown = 8,
    }
}
