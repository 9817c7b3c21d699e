/*
 * Names a custom scheme and the assembly and prefix its resources come from.
 */
using System.Reflection;

namespace Common.WebBrowser.Interfaces
{
    public interface IEmbeddedResourceSchemeInfo
    {
        string SchemeName { get; }
        string ResourcesPath { get; }
        Assembly ResourcesAssembly { get; }
    }
}
