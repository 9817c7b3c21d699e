/*
 * Lists the files found in the Data\LutFiles folder under the application base directory, scanned
 * once when the class is first used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Common.Core.Storages
{
    public static class LutFilesCollection
    {
        private static List<string> _lutFiles;

        static LutFilesCollection()
        {
            Init();
        }

        private static void Init()
        {
            var pathToLutFiles = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Data\LutFiles\");

            _lutFiles = new List<string>();

            // A missing folder leaves the list empty instead of throwing.
            if (!Directory.Exists(pathToLutFiles))
            {
                return;
            }

            // Only top-level files are taken, as full paths and with no extension filter; files
            // added later are not picked up.
            var lutFiles = Directory.GetFiles(pathToLutFiles);
            foreach (var lutFile in lutFiles)
            {
                _lutFiles.Add(lutFile);
            }
        }

        public static ReadOnlyCollection<string> GetLutFiles()
        {
            return _lutFiles.AsReadOnly();
        }
    }
}
