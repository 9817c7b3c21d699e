/*
 * Holds the resource-scheme address of the tutorial page bundled offline.
 */
namespace Aurora.WebView.Consts
{
  public class OfflineUri
  {
    public const string Tutorial = "resource://res/index.html";
  }
}
