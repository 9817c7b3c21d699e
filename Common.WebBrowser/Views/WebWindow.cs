/*
 * Window counterpart of the browser user control with the same setup: CEF context-menu handler,
 * opaque off-screen background, layout rounding, and view-model wiring when the DataContext
 * becomes a WebViewModel.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Common.WebBrowser.Helpers;
using Common.WebBrowser.ViewModels;
using CefSharp;

namespace Common.WebBrowser.Views
{
    public partial class WebWindow
    {
        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
        public WebWindow()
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
            // Any other DataContext, including null, leaves the browser unconfigured.
            if (vm == null) return;

            browser.RequestHandler = vm.GetRequestHandler();
            browser.FrameLoadEnd += (_, args) =>
            {
                // Only main-frame loads trigger the scripts; each is sent with ExecuteScriptAsync,
                // so this handler does not wait for them.
                if (!args.Frame.IsMain) return;
                var jsList = vm.GetJavaScriptList();
                foreach (var j in jsList)
                {
                    browser.ExecuteScriptAsync(j);
                }
            };
            //JS Object
            var jsContainer = vm.GetCefJsObjectContainer();
            // The container's JsClassName becomes the name page scripts use to reach the object.
            browser.RegisterJsObject(jsContainer.JsClassName, jsContainer.GetCefJsObject());
        }
    }
}
