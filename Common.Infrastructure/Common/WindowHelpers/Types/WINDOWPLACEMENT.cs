/*
 * Window show state and its minimized, maximized and restored positions. length must hold the
 * struct size before any native call.
 */
using System;

namespace Common.Infrastructure.Common.WindowHelpers.Types
{
    [Serializable]
    public struct WINDOWPLACEMENT
    {
        public int length;
        public int flags;
        public int showCmd;
        public POINT minPosition;
        public POINT maxPosition;
        public RECT normalPosition;
    }
}
