/*
 * Supplies the about dialog's text and actions: localized version and activation lines, launching
 * a path or address through Process.Start, and reading an embedded developers text resource.
 */
using Common.Licensing.Models;
using Common.Localizer.Helpers;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Aurora.About.Models
{
    internal class AboutWindowModel
    {
        public string ProductVersion
        {
            get
            {
                // Reads the entry assembly, the launched executable, so the version shown is the
                // application's rather than this library's.
                var version = Assembly.GetEntryAssembly().GetName().Version;
                var result = $"{"Version".Translate()} {version}";
                return result;
            }
        }

        public string ActivationCode
        {
            get
            {
                string result = LicenseChecker.Instance.ActivationCode;
                // A null or empty activation code is shown as a trial label; otherwise the
                // translated label is followed by the code.
                return string.IsNullOrEmpty(result) ? "Trial Version".Translate() : $"{"Activation Key".Translate()} {LicenseChecker.Instance.ActivationCode}";
            }
        }

        internal void OpenURL(string url)
        {
            // Any failure to start the process is caught and reported in a message box instead of
            // reaching the caller.
            try
            {
                Process.Start(url);
            }
            catch
            {
                // The text is interpolated before translation, so the lookup key contains the
                // actual url.
                MessageBox.Show($"File {url} cannot be opened".Translate());
            }
        }

        internal string GetDevelopersList()
        {
            string result = string.Empty;
            // Manifest resource names are the assembly name, folder and file name joined by dots.
            string resource = $"{Assembly.GetExecutingAssembly().GetName().Name}.Resources.Developers.txt";
            // When the resource is absent the method returns an empty string.
            if (Assembly.GetExecutingAssembly().GetManifestResourceNames().Contains(resource))
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
                {
                    if (stream != null)
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            result = reader.ReadToEnd();
                        }
                    }
                }
            }
            return result;
        }
    }
}
