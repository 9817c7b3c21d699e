/*
 * Runs exiftool.exe from an ExifTools folder beside the executing assembly to check that it is
 * present, copy metadata between images and remove the backups it leaves. Every command goes
 * through Open, which starts the process, waits for it and returns standard output and error
 * joined; callers treat any text containing "Error" as failure. Open keeps the process and its
 * output in instance fields, so calls on one instance must not overlap.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Common.Infrastructure.Logics;

namespace Common.Core.Models.Export
{
    public class ExifToolWrapper
    {
        private string _stdOut;
        private string _stdErr;

        private ProcessStartInfo _psi;
        private Process _activeProcess;


        /// <summary>
        /// Runs "-ver". A missing executable, a throw while running it, or output shorter than four
        /// characters each give false.
        /// </summary>
        public bool CheckToolExists()
        {
            StringBuilder sb = new StringBuilder();
            string toolPath = this.GetToolPath();
            sb.Append("-ver");

            string exitResult = "";
            bool exist = File.Exists($"{toolPath}/exiftool.exe");
            if (!exist)
            {
                return false;
            }
            try
            {
                exitResult = this.Open($"{toolPath}/exiftool.exe", sb.ToString());
            }
            catch (Exception)
            { }
            if (exitResult.Length < 4)
            {
                return false;
            }
            return true;
        }

        public bool CopyExifData(string sourceFile, string targetFile, bool needToDeleteOriginal)
        {
            if (!this.CheckToolExists())
            {
                return false;
            }
            StringBuilder sb = new StringBuilder();
            string toolPath = this.GetToolPath();

            // -tagsfromfile reads tags from sourceFile and "-all:all>exif:all" writes them into
            // the EXIF group. The "--" options leave out the thumbnail and resolution tags, and
            // "-exif:Orientation#=1" writes the numeric orientation value 1.
            sb.Append($"-tagsfromfile ");
            sb.Append($"\"{sourceFile}\" \"-all:all>exif:all\" " +
                $"--ThumbnailImage --XResolution --YResolution --ResolutionUnit");
            sb.Append($" -exif:Orientation#=1 ");
            sb.Append($"\"{targetFile}\"");

            string exitResult = this.Open($"{toolPath}/exiftool.exe", sb.ToString());
            if (exitResult.Contains("Error"))
            {
                return false;
            }

            // Returns true when no deletion is asked for; otherwise it returns whatever
            // DeleteOriginal reports.
            return !needToDeleteOriginal || this.DeleteOriginal(targetFile);
        }

        public bool CopyExifDataFromFile(string exifFilePath, string targetImage)
        {
            if (!this.CheckToolExists())
            {
                return false;
            }
            bool exist = File.Exists(exifFilePath);
            if (!exist)
            {
                return false;
            }
            // The metadata source file is deleted whatever the copy returned, though not if
            // CopyExifData throws.
            bool result = this.CopyExifData(exifFilePath, targetImage, true);
            File.Delete(exifFilePath);
            return result;
        }

        public bool DeleteOriginal(string targetImage)
        {
            string toolPath = this.GetToolPath();
            StringBuilder sb = new StringBuilder();
            // exiftool keeps an "_original" backup when it rewrites a file, and
            // "-delete_original!" removes that backup for targetImage without prompting.
            sb.Append($"-delete_original! ");
            sb.Append($"\"{targetImage}\"");

            string exitResult = this.Open($"{toolPath}/exiftool.exe", sb.ToString());
            if (exitResult.Contains("Error"))
            {
                return false;
            }
            return true;
        }

        private string GetToolPath()
        {
            string path = Assembly.GetExecutingAssembly().Location;
            path = Path.GetDirectoryName(path);
            return $"{path}\\ExifTools";
        }

        private void Thread_ReadStandardError()
        {
            if (this._activeProcess != null)
            {
                this._stdErr = this._activeProcess.StandardError.ReadToEnd();
            }
        }

        private void Thread_ReadStandardOut()
        {
            if (this._activeProcess != null)
            {
                this._stdOut = this._activeProcess.StandardOutput.ReadToEnd();
            }
        }

        private string Open(string fileName, string arguments)
        {
            this._psi = new ProcessStartInfo(fileName, arguments)
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // Output and error are drained on separate threads so that a full pipe cannot block
            // the child while WaitForExit waits.
            Thread standardErrorThread = new Thread(new ThreadStart(this.Thread_ReadStandardError));
            Thread standardOutputThread = new Thread(new ThreadStart(this.Thread_ReadStandardOut));
            // The process must be assigned before the reader threads start, because they read
            // _activeProcess.
            this._activeProcess = Process.Start(this._psi);
            if (this._psi.RedirectStandardError)
            {
                standardErrorThread.Start();
            }
            if (this._psi.RedirectStandardOutput)
            {
                standardOutputThread.Start();
            }
            this._activeProcess.WaitForExit();
            // Joining after exit ensures both fields hold the complete text before they are
            // concatenated, output first and then error.
            standardErrorThread.Join();
            standardOutputThread.Join();
            this._activeProcess.Close();
            return this._stdOut + this._stdErr;
        }
    }
}
