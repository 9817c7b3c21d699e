/*
 * Forwards three string-carrying calls from page script to optional callbacks supplied at
 * construction. CefJsObjectContainer creates a new instance with the same callbacks on each
 * GetCefJsObject call, so an instance only relays and holds no other state.
 */
using System;

using Common.Infrastructure.Logics;


namespace Aurora.WebView.Helpers
{
  /// <summary>
  /// Class to communicate with Web Browser
  /// </summary>
  internal class CefJsObject
  {
    private readonly Action<string> _onSkipPcView;
    private readonly Action<string> _onActivationResult;
    private readonly Action<string> _onClosePopup;

    /// <summary>
    /// Constructor of CefJsObject
    /// </summary>
    public CefJsObject(
      Action<string> onSkipPcView = null,
      Action<string> onActivationResult = null,
      Action<string> onClosePopup = null)
    {
      _onSkipPcView = onSkipPcView;
      _onActivationResult = onActivationResult;
      _onClosePopup = onClosePopup;
    }

    /// <summary>
    /// The null-conditional invoke makes the call a no-op when that callback was not supplied, and
    /// the string is passed on unchanged.
    /// </summary>
    public void skipPcView(string param)
    {
      _onSkipPcView?.Invoke(param);
    }

    public void activationResult(string param)
    {
      _onActivationResult?.Invoke(param);
    }

    public void closePopup(string param)
    {
      _onClosePopup?.Invoke(param);
    }
  }
}
