/*
 * Looks up the parent of the current process through the Windows Toolhelp API. It takes a process
 * snapshot and walks it entry by entry until it finds the current process's id. The parent id
 * recorded in that entry is then opened with Process.GetProcessById to read its name, and failures
 * on the way become an empty string rather than an exception. Windows does not keep a parent id
 * reserved, so after the parent exits the id may name an unrelated process.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Common.Infrastructure.Common.ProcessHelper.Types;

namespace Common.Infrastructure.Common.ProcessHelper
{
    /// <summary>
    /// Finds the process that started this one, from a snapshot of the running processes.
    /// </summary>
    public static class ProcessHelper
    {
        /// <summary>
        /// Asks the snapshot to list every process in the system.
        /// </summary>
        private const uint TH32CS_SNAPPROCESS = 0x00000002;
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr CreateToolhelp32Snapshot(uint dwFlags, uint th32ProcessID);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Process32First(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Process32Next(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// The parent process's name without extension (as Process.ProcessName gives it), or an
        /// empty string when it cannot be found (it has exited, or no snapshot can be taken).
        /// </summary>
        public static string GetCurrentProcessParent()
        {
            try
            {
                int parentId = GetParentProcessId(Process.GetCurrentProcess().Id);
                if (parentId <= 0)
                {
                    return string.Empty;
                }

                using (var parent = Process.GetProcessById(parentId))
                {
                    return parent.ProcessName;
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException
                                       || ex is DllNotFoundException || ex is EntryPointNotFoundException
                                       || ex is System.ComponentModel.Win32Exception)
            {
                return string.Empty;
            }
        }

        private static int GetParentProcessId(int processId)
        {
            // The process id argument is ignored for a process snapshot, so zero is passed.
            IntPtr snapshot = CreateToolhelp32Snapshot(TH32CS_SNAPPROCESS, 0);
            if (snapshot == INVALID_HANDLE_VALUE)
            {
                return 0;
            }

            try
            {
                // dwSize must be filled in before Process32First, which rejects the structure
                // otherwise; each call then overwrites entry with the next process.
                var entry = new PROCESSENTRY32 { dwSize = (uint)Marshal.SizeOf(typeof(PROCESSENTRY32)) };
                for (bool found = Process32First(snapshot, ref entry); found; found = Process32Next(snapshot, ref entry))
                {
                    if (entry.th32ProcessID == (uint)processId)
                    {
                        return (int)entry.th32ParentProcessID;
                    }
                }

                // Zero means not found; the caller treats any id not above zero as no parent.
                return 0;
            }
            finally
            {
                // Runs on every path, including the early return from inside the loop, so the
                // snapshot handle is always released.
                CloseHandle(snapshot);
            }
        }
    }
}
