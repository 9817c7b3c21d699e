/*
 * Managed copy of the Win32 Toolhelp process snapshot entry. The fields are declared in native
 * order, so marshaling maps each one onto the native layout.
 */
using System;

namespace Common.Infrastructure.Common.ProcessHelper.Types
{
    /**
    * https://msdn.microsoft.com/en-us/library/windows/desktop/ms684839(v=vs.85).aspx
    */
    struct PROCESSENTRY32
    {
        /// <summary>
        /// Callers set this to the marshaled size of the struct before the first enumeration call.
        /// </summary>
        public uint    dwSize;
        public uint    cntUsage;
        public uint    th32ProcessID;
        public IntPtr  th32DefaultHeapID;
        public uint    th32ModuleID;
        public uint    cntThreads;
        public uint    th32ParentProcessID;
        public int     pcPriClassBase;
        public uint    dwFlags;

        /// <summary>
        /// An inline buffer of 260 characters, matching the size of the native field.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 260)]
        public string  szExeFile;
    };
}
