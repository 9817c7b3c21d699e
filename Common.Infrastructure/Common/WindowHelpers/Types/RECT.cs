namespace Common.Infrastructure.Common.WindowHelpers.Types
{
    /// <summary>
    /// Managed mirror of the Win32 RECT structure: left, top, right, bottom, each a 32-bit int.
    /// </summary>
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    };
}
