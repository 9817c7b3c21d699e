using System;
using System.Collections.Generic;
using Common.WebBrowser.Interfaces;

namespace Aurora.WebView.DataModels
{
  /// <summary>
  /// Provides settings to work with the <see cref="WebControl"/>
  /// </summary>
  internal class WebBrowserSettings : IWebBrowserSettings
  {
    /// <summary>
    /// Gets the browser window title
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// Gets the browser window icon
    /// </summary>
    public string IconFile { get; set; }

    /// <summary>
    /// Gets a <see cref="string" /> value indicating the uri that should be opened by our <see cref="WebControl" />
    /// </summary>
    public string BrowserUri { get; set; }

    /// <summary>
    /// Gets a List of JavaScripts that we want to execute in our web control
    /// </summary>
    public List<string> JavaScriptList { get; set; }

    /// <summary>
    /// Gets the CefJsObject that is used in our web control
    /// </summary>
    public ICefJsObjectContainer CefJsObjectContainer { get; set; }

    /// <summary>
    /// Gets a list of UrLs to notify on request
    /// </summary>
    public List<string> UriListToNotifyOnRequest { get; set; }

    /// <summary>
    /// Gets a list of UrLs to notify on response
    /// </summary>
    public List<string> UriListToNotifyOnResponse { get; set; }

    # region Constructors

    /// <summary>
    /// Constructor of WebBrowserSettings
    /// </summary>
    public WebBrowserSettings(
      Action<string> onSkipPcView = null,
      Action<string> onActivationResult = null,
      Action<string> onClosePopup = null)
    {
      // These are the defaults shown until a caller overwrites them. The icon is a WPF pack URI
      // into the Resources folder of the Aurora assembly.
      Title = "Aurora HDR 2018";
      IconFile = "pack://application:,,,/Aurora;component/Resources/aurora.ico";
      BrowserUri = string.Empty;
      // Every list starts empty rather than null, so callers such as WebHelper.OnUriRequested can
      // call Contains on a fresh instance without a null check.
      JavaScriptList = new List<string>();
      // The callbacks are fixed when the container is built; changing them means assigning a new
      // container.
      CefJsObjectContainer = new CefJsObjectContainer(onSkipPcView, onActivationResult, onClosePopup);
      UriListToNotifyOnRequest = new List<string>();
      UriListToNotifyOnResponse = new List<string>();
    }

    #endregion
  }
}
