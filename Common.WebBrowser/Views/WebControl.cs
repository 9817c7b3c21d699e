/*
 * User control hosting a CEF browser with a custom context-menu handler and an opaque off-screen
 * background. When its DataContext becomes a WebViewModel, it takes that view model's request
 * handler, runs its scripts after each main-frame load, and registers its JavaScript object under
 * the container's class name.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Common.WebBrowser.Helpers;
using Common.WebBrowser.ViewModels;
using CefSharp;

namespace Common.WebBrowser.Views
{
    public partial class WebControl : UserControl
    {
        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
        public WebControl()
        {
            InitializeComponent();
            browser.MenuHandler = new ContextMenuHandler();
            browser.BrowserSettings = new BrowserSettings { OffScreenTransparentBackground = false };
            UseLayoutRounding = true;
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var vm = DataContext as WebViewModel;
            // Any other DataContext, including null, leaves the browser as set up in the
            // constructor.
            if (vm == null) return;

            browser.RequestHandler = vm.GetRequestHandler();
            browser.FrameLoadEnd += (_, args) =>
            {
                // Subframe loads are skipped, so the scripts run once per main-frame load.
                if (!args.Frame.IsMain) return;
                var jsList = vm.GetJavaScriptList();
                foreach (var j in jsList)
                {
                    browser.ExecuteScriptAsync(j);
                }
            };
            //JS Object
            var jsContainer = vm.GetCefJsObjectContainer();
            browser.RegisterJsObject(jsContainer.JsClassName, jsContainer.GetCefJsObject());
        }
    }
}
