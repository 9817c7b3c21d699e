// Stands in for the vendor's online update service (the update check and its download dialog),
// which cannot be had in this build. It checks nothing and tells the user so.
using System.Windows;
using Common.Localizer.Helpers;

namespace Common.Update
{
    /// <summary>
    /// Entry point of the update check. A silent check, as made at start-up, shows nothing; a
    /// check the user asked for says that no update service is available.
    /// </summary>
    public static class UpdateDialog
    {
        public static void Show(bool isSilent)
        {
            if (isSilent)
                return;

            MessageBox.Show(Application.Current?.MainWindow,
                            "Checking for updates is not available in this version.".Translate(),
                            "Check for Updates".Translate(),
                            MessageBoxButton.OK,
                            MessageBoxImage.Information);
        }
    }
}
