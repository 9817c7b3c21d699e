/*
 * Pairs an object with the JavaScript name the views register it under.
 */
namespace Common.WebBrowser.Interfaces
{
    public interface ICefJsObjectContainer
    {
        string JsClassName { get; }
        object GetCefJsObject();
    }
}
