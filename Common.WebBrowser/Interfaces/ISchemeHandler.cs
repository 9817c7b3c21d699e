/*
 * Supplies the scheme info used when building CEF settings.
 */
namespace Common.WebBrowser.Interfaces
{
    public interface ISchemeHandler
    {
        IEmbeddedResourceSchemeInfo GetEmbeddedResourceSchemeInfo();
    }
}
