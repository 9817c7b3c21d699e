/*
 * Shows the modal about dialog, choosing the window class from the application's version value and
 * blocking until the user closes it.
 */
using Aurora.About.Models;
using Aurora.About.Views;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models;
using System.Windows;

namespace Aurora.About.Models
{
    public static class AboutWindow
    {
        public static void ShowDialog()
        {
            Window window = null;
            var appId = ApplicationHelper.Instance.ApplicationID;
            var version = ApplicationHelper.Instance.ApplicationVersion;
            // Only the Standard value gets the full window; every other version value falls to the
            // Express window, so window is never null here.
            switch (version)
            {
                case ApplicationVersionEnum.Standard:
                    window = new AuroraAboutWindow();
                    break;
                default:
                    window = new AuroraExpressAboutWindow();
                    break;
            }

            window?.ShowDialog();
        }
    }    
}
