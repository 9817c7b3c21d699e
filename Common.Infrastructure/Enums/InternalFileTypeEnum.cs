/*
 * Internal package file kinds, with a single member at zero.
 */
namespace Common.Infrastructure.Enums
{
    public enum InternalFileTypeEnum
    {
        MAUPACK = 0,
    }
}
