// Stand-in for CefSharp.Wpf.ChromiumWebBrowser, the WPF control of the CefSharp browser engine (not served by any package registry here).
// No engine runs: the control keeps its address, handlers and bound objects but shows no page,
// and its events never fire.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    /// <summary>
    /// A browser control; the stand-in is an empty area.
    /// </summary>
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        public static readonly DependencyProperty AddressProperty =
            DependencyProperty.Register("Address", typeof(string), typeof(ChromiumWebBrowser),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private readonly Dictionary<string, object> _jsObjects = new Dictionary<string, object>();

        /// <summary>
        /// The address the browser shows; setting it would navigate a real browser.
        /// </summary>
        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public BrowserSettings BrowserSettings { get; set; }

        public IRequestHandler RequestHandler { get; set; }

        public IContextMenuHandler MenuHandler { get; set; }

        /// <summary>
        /// Raised when a frame has loaded (never, in the stand-in).
        /// </summary>
#pragma warning disable CS0067
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
#pragma warning restore CS0067

        /// <summary>
        /// Runs script in the page (the stand-in has no page, so nothing runs).
        /// </summary>
        public void ExecuteScriptAsync(string script)
        {
        }

        /// <summary>
        /// Makes objectToBind reachable from page scripts under name.
        /// </summary>
        public void RegisterJsObject(string name, object objectToBind)
        {
            _jsObjects[name] = objectToBind;
        }
    }
}
