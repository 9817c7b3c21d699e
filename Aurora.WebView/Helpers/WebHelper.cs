/*
 * Drives the embedded browser for the tutorial and purchase pages through one settings object
 * built at construction from three callbacks. Each show method overwrites that object's address
 * and script list, and for purchases its notify list, then wraps it in a new WebViewModel.
 * Purchases go either to the system shell or to a modal WebWindow, and UriRequested events naming
 * a notify-list address are also sent to the shell.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using System.Net.NetworkInformation;
using System.Windows;

using Aurora.WebView.DataModels;
using Aurora.WebView.Consts;

using Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.Logics;
using Common.WebBrowser.Interfaces;
using Common.WebBrowser.ViewModels;
using Common.WebBrowser.Views;

using Prism.Events;


namespace Aurora.WebView.Helpers
{
  public class WebHelper
  {
    #region Constants

    private string _javascriptFunctionTemplate => "{0}('{1}');";
    private string _jsSkip => "skip";

    #endregion


    #region Variables

    protected readonly IEventAggregator _eventAggregator;
    private readonly IWebBrowserSettings _webBrowserSettings;
    private WebControl _webView;
    private WebWindow _webWindow;

    #endregion

    #region Constructors

    public WebHelper(Action<string> onSkipPcView = null, Action<string> onActivationResult = null, Action<string> onClosePopup = null)
    {
      _eventAggregator = EventContainer.EventInstance.EventAggregator;
      _webBrowserSettings = new WebBrowserSettings(onSkipPcView, onActivationResult, onClosePopup);

      // Handlers run on the publishing thread. With keepSubscriberReferenceAlive false, Prism
      // holds only a weak reference, so these subscriptions do not keep this helper alive.
      _eventAggregator.GetEvent<UriRequested>().Subscribe(OnUriRequested, ThreadOption.PublisherThread, false);
      _eventAggregator.GetEvent<WebResponseReceived>().Subscribe(OnWebResponseFromWebView, ThreadOption.PublisherThread, false);
    }
    #endregion

    #region Event handler

    private void OnUriRequested(string uri)
    {
      // This is an exact, case-sensitive match against the list last set by ShowPurchase. The list
      // starts empty, so before any purchase no request is redirected.
      if (_webBrowserSettings.UriListToNotifyOnRequest.Contains(uri))
      {
        OpenExternalUrl(uri);
      }
    }

    private void OnWebResponseFromWebView(string response)
    {
    }
    #endregion

    #region Public methods

    internal bool IsOnline()
    {
      return NetworkInterface.GetIsNetworkAvailable();
    }

    internal bool ShowCheckConnectionMessage()
    {
      return IsOnline();
    }

    public FrameworkElement GetTutorialView()
    {
      InitWebView();
      _webBrowserSettings.BrowserUri = OfflineUri.Tutorial;
      _webBrowserSettings.JavaScriptList = new List<string>();

      var v = new WebViewModel(_webBrowserSettings);

      _webView.DataContext = v;
      return _webView;
    }

    public void ShowPurchase(string url, List<string> urlExternal, bool isExternalPurchase)
    {
      if (isExternalPurchase)
      {
        OpenExternalUrl(url);
        return;
      }

      InitWebWindow();
      _webBrowserSettings.BrowserUri = url;
      _webBrowserSettings.JavaScriptList = new List<string>();
      _webBrowserSettings.UriListToNotifyOnRequest = urlExternal;

      var v = new WebViewModel(_webBrowserSettings);

      _webWindow.DataContext = v;
      // Blocks until the window closes, so this method returns only after the user or
      // CloseWebWindow ends the purchase page.
      _webWindow.ShowDialog();
    }

    public void CloseWebWindow()
    {
      // The close runs on the window's dispatcher, so this can be called from a non-UI thread. It
      // does nothing if no window was ever shown.
      _webWindow?.Dispatcher.Invoke(() =>
      {
        _webWindow?.Close();
      });
    }

    #endregion

    #region Private methods
    private void InitWebView()
    {
      // The control is reused only while visible; a null or hidden control is replaced by a new
      // one.
      _webView = _webView == null || !_webView.IsVisible ? new WebControl() : _webView;
    }

    private void InitWebWindow()
    {
      _webWindow = _webWindow == null || !_webWindow.IsVisible ? new WebWindow() : _webWindow;
    }

    private string GetJavaScriptFunctionCall(string function, string parameter)
    {
      return string.Format(_javascriptFunctionTemplate, function, parameter);
    }

    private void OpenExternalUrl(string url)
    {
      Process.Start(url);
    }

    #endregion
  }
}
