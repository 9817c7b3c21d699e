using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Common.Infrastructure.Common
{
    public class FileSystemHelper
    {
        /// <summary>
        /// copies directory from there to there with optional filtering
        /// </summary>
        /// <param name="source">from path</param>
        /// <param name="destination">to path</param>
        /// <param name="filter">sequence of names included in filter</param>
        /// <param name="recursive">true for recursive copying</param>
        public static void DirectoryCopy(string source, string destination, IEnumerable<string> filter, bool recursive)
        {
            // A missing source returns silently, with no destination created and nothing thrown.
            var sourceDirectoryInfo = new DirectoryInfo(source);
            if (!sourceDirectoryInfo.Exists)
                return;

            // Subdirectories are read before the destination is created, so copying into a folder
            // inside the source does not list that new folder.
            DirectoryInfo[] dirs = sourceDirectoryInfo.GetDirectories();
            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destination))
            {
                Directory.CreateDirectory(destination);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = sourceDirectoryInfo.GetFiles();
            foreach (var file in files)
            {
                var path = Path.Combine(destination, file.Name);
                // A file is skipped when any filter entry equals its destination path or its bare
                // name; a null filter copies everything.
                if (filter == null || !filter.Any(item => path==item || file.Name == item))
                {
                    // Overwrite is off, so a file already present at the destination makes CopyTo
                    // throw.
                    file.CopyTo(path, false);
                }
            }

            // If copying subdirectories, copy them and their contents to new location. 
            if (recursive)
            {
                foreach (var subdir in dirs)
                {
                    var temppath = Path.Combine(destination, subdir.Name);
                    // The same filter is passed down, so name entries apply at every depth.
                    DirectoryCopy(subdir.FullName, temppath, filter, recursive);
                }
            }
        }

        public static void DirectoryCopy(string source, string destination)
        {
            // Copies only the top-level files, with no filter.
            DirectoryCopy(source, destination, null, false);
        }

        /// <summary>
        /// opens directory by path in explorer
        /// </summary>
        /// <param name="path">path to file</param>
        public static void DirectoryOpen(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                return;
            // Opening a folder path through shell execution shows it in the default file browser.
            var p = new Process{ StartInfo= new ProcessStartInfo(path)};
            p.Start();
        }

        /// <summary>
        /// The path is quoted so that paths with spaces reach explorer as a single argument.
        /// </summary>
        private const string _selectFilesArgumentTemplate = "/e, /select, \"{0}\"";
        /// <summary>
        /// opens directory by path in explorer with selected file
        /// If file path is is failed but dir exists then opens this directory
        /// </summary>
        /// <param name="path">path to file</param>
        public static void FileSelect(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;
            if (!File.Exists(path))
            {
                // Falls back to opening the parent folder; DirectoryOpen ignores it if that folder
                // does not exist either.
                DirectoryOpen(Path.GetDirectoryName(path));
                return;
            }
            var arguments = string.Format(_selectFilesArgumentTemplate, path);
            var processInfo = new ProcessStartInfo()
            {
                FileName = "explorer",
                UseShellExecute = false,
                Arguments = arguments
            };

            Process.Start(processInfo);
        }

        public static bool IsDirectoryWritable(string dirPath, bool throwIfFails = false)
        {
            try
            {
                // A random file name avoids clashing with existing files; DeleteOnClose removes it
                // once the using block ends.
                using (var fs = File.Create(
                    Path.Combine(
                        dirPath,
                        Path.GetRandomFileName()
                    ),
                    1,
                    FileOptions.DeleteOnClose)
                )
                { }
                return true;
            }
            catch
            {
                // Any failure, including a bad or missing path, counts as not writable unless the
                // caller asks for the exception.
                if (throwIfFails)
                    throw;
                else
                    return false;
            }
        }
    }
}
