/*
 * Loads the hand and picker cursors from .cur files embedded in this assembly, picking a size set
 * by monitor DPI. A resource name is built from the assembly name, the cursors path, a size folder
 * and a file name, then looked up among the manifest resources; a missing name gives null. Access
 * goes through a lazily created singleton, and each cursor property reads its resource again on
 * every call.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Common.Infrastructure.Common;
using Common.Styles.Cursor.Enums;

namespace Common.Styles.Helpers
{
    public class CursorHelper
    {
        private static readonly Object syncRoot = new Object();
        private static CursorHelper _instance;
        public static CursorHelper Instance
        {
            get
            {
                // Double-checked: the lock is taken only while no instance exists, and the inner
                // check stops two threads that both passed the outer one from creating two.
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new CursorHelper();
                        }
                    }
                }

                return _instance;
            }
        }

        private string _resourcesPath => ".Resources.Cursors.";

        private string _handOpenName => "HandOpen.cur";
        private string _handClosedName => "HandClosed.cur";
        private string _pickerName => "Picker.cur";

        private string _folderSize32 => "_32.";
        private string _folderSize40 => "_40.";
        private string _folderSize48 => "_48.";
        private string _folderSize64 => "_64.";

        private readonly string _assemblyName = Assembly.GetExecutingAssembly().GetName().Name;

        public System.Windows.Input.Cursor HandOpen => GetCursor(CursorEnum.HandOpen);
        public System.Windows.Input.Cursor HandClosed => GetCursor(CursorEnum.HandClosed);
        public System.Windows.Input.Cursor Picker => GetCursor(CursorEnum.Picker);

        private CursorHelper()
        {
        }
     
        private string GetSizeFolder()
        {
            // DPI thresholds pick the folder: 192 or more gives 64, 144 or more gives 48, 120 or
            // more gives 40, and anything lower gives 32, e.g. 96 picks the 32 set and 150 the 48
            // set.
            if (MonitorInfo.Dpi >= 192)
            {
                return _folderSize64;
            }
            else if (MonitorInfo.Dpi >= 144)
            {
                return _folderSize48;
            }
            else if (MonitorInfo.Dpi >= 120)
            {
                return _folderSize40;
            }
            else
            {
                return _folderSize32;
            }
        }

        private string GetCursorFileName(CursorEnum cursor)
        {
            switch (cursor)
            {
                case CursorEnum.HandOpen:
                    return _handOpenName;
                case CursorEnum.HandClosed:
                    return _handClosedName;
                case CursorEnum.Picker:
                    return _pickerName;
                default:
                    // An unknown value gives an empty file name, so the resource lookup fails and
                    // GetCursor returns null.
                    return string.Empty;
            }
        }

        private string GetCursorResourceName(CursorEnum cursor)
        {
            var sizeFolder = GetSizeFolder();
            var cursorName = GetCursorFileName(cursor);

            // E.g. HandOpen at 144 DPI yields the assembly name followed by
            // .Resources.Cursors._48.HandOpen.cur.
            return _assemblyName + _resourcesPath + sizeFolder + cursorName;
        }

        private System.Windows.Input.Cursor GetCursor(CursorEnum cursor)
        {
            var cursorResource = GetCursorResourceName(cursor);

            if (!Assembly.GetExecutingAssembly().GetManifestResourceNames().Contains(cursorResource))
            {
                return null;
            }

            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(cursorResource))
            {
                return stream != null ? new System.Windows.Input.Cursor(stream) : null;
            }
        }
    }
}
