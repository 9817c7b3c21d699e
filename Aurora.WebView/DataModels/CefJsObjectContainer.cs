using System;
using Aurora.WebView.Helpers;
using Common.WebBrowser.Interfaces;

namespace Aurora.WebView.DataModels
{
  /// <summary>
  /// Container class ot the <see cref="CefJsObject" />
  /// </summary>
  internal class CefJsObjectContainer : ICefJsObjectContainer
  {
    #region  Constructors

    /// <summary>
    /// Only the callbacks are kept, so each GetCefJsObject call builds a new CefJsObject wired to
    /// the same three callbacks. Page scripts see it under the name ObjCConnector.
    /// </summary>
    private readonly Action<string> _onSkipPcView;
    private readonly Action<string> _onActivationResult;
    private readonly Action<string> _onClosePopup;
    /// <summary>
    /// Constructor of <see cref="CefJsObjectContainer"/>
    /// </summary>
    public CefJsObjectContainer(
      Action<string> onSkipPcView = null,
      Action<string> onActivationResult = null,
      Action<string> onClosePopup = null)
    {
      _onSkipPcView = onSkipPcView;
      _onActivationResult = onActivationResult;
      _onClosePopup = onClosePopup;
    }

    #endregion

    #region Interface implementation

    /// <summary>
    /// Gets the Cef JavaScript JsClassname we are going to use
    /// </summary>
    public string JsClassName => "ObjCConnector";

    /// <summary>
    /// Gets the CefJsObject of <see cref="CefJsObject" />
    /// </summary>
    /// <returns>Returns the CefJsObject of <see cref="CefJsObject" /></returns>
    public object GetCefJsObject() => new CefJsObject(_onSkipPcView, _onActivationResult, _onClosePopup);

    #endregion
  }
}
