using System.Reflection;
using Common.WebBrowser.Interfaces;


namespace Aurora.WebView.DataModels
{
  /// <summary>
  /// Provides information about the embedded resources
  /// </summary>
  public class EmbeddedResourceSchemeInfo : IEmbeddedResourceSchemeInfo
  {
    /// <summary>
    /// Gets the Cef SchemeName we are going to use
    /// </summary>
    public string SchemeName { get; }

    /// <summary>
    /// Gets the resource path within our assembly
    /// </summary>
    public string ResourcesPath { get; }

    /// <summary>
    /// Gets the assembly where our resources are located in
    /// </summary>
    public Assembly ResourcesAssembly { get; }

    /// <summary>
    /// Constructor of on EmbeddedResourceSchemeInfo
    /// </summary>
    /// <param name="schemeName">Gets the Cef SchemeName we are going to use</param>
    /// <param name="resourcesPath">Gets the resource path within our assembly</param>
    /// <param name="resourcesAssembly">Gets the assembly where our resources are located in</param>
    public EmbeddedResourceSchemeInfo(string schemeName, string resourcesPath, Assembly resourcesAssembly)
    {
      // Values are stored as given, without checks. SchemeHandler passes the scheme "resource", a
      // namespace prefix ending in a dot that has to match the folder layout of the embedded
      // files, and the executing assembly.
      SchemeName = schemeName;
      ResourcesPath = resourcesPath;
      ResourcesAssembly = resourcesAssembly;
    }
  }
}
