using System.Reflection;
using Aurora.WebView.DataModels;

using Common.WebBrowser.Interfaces;
using Common.WebBrowser.Views;
using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;


// ReSharper disable once CheckNamespace
namespace Aurora.WebView.Helpers
{
  /// <summary>
  /// Custom SchemeHandler class, used by our <see cref="WebControl" />
  /// </summary>
  public class SchemeHandler : ISchemeHandler
  {
    /// <summary>
    /// Gets information about the embedded resources
    /// </summary>
    /// <returns>Returns the information about the embedded resources</returns>
    public IEmbeddedResourceSchemeInfo GetEmbeddedResourceSchemeInfo()
    {
      //We specify the namespace here, because our folder structure matches our namespace
      return new EmbeddedResourceSchemeInfo("resource", "Aurora.WebView.WebViews.", Assembly.GetExecutingAssembly());
    }
  }
}
