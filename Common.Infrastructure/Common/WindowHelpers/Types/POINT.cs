namespace Common.Infrastructure.Common.WindowHelpers.Types
{
    /// <summary>
    /// Managed mirror of the Win32 POINT structure: x then y, each a 32-bit int.
    /// </summary>
    public struct POINT
    {
        public int x;
        public int y;
    };
}
