/*
 * Maps a request URI to a manifest resource name in the configured assembly and opens that
 * resource as a stream, returning null when the name is absent or opening it throws.
 */
using System;
using System.IO;
using System.Linq;
using Common.WebBrowser.Interfaces;

namespace Common.WebBrowser.Helpers
{
    internal class EmbeddedResourceHandler
    {
        private readonly IEmbeddedResourceSchemeInfo _embeddedResourceSchemeInfo;
        public EmbeddedResourceHandler(IEmbeddedResourceSchemeInfo embeddedResourceSchemeInfo)
        {
            _embeddedResourceSchemeInfo = embeddedResourceSchemeInfo;
        }

        public Stream GetResourceStream(Uri resourceUri)
        {
            var embeddedResourceName = GetEmbeddedResourceName(resourceUri);
            var names = _embeddedResourceSchemeInfo.ResourcesAssembly.GetManifestResourceNames();
            if (!names.Contains(embeddedResourceName)) return null;
            
            Stream stream;
            try
            {
                stream = _embeddedResourceSchemeInfo.ResourcesAssembly.GetManifestResourceStream(
                    embeddedResourceName);
            }
            catch (Exception)
            {
                return null;
            }
            return stream;
        }

        private string GetEmbeddedResourceName(Uri resourceUri)
        {
            // Slashes at both ends are trimmed and ResourcesPath is prepended as is, so a prefix
            // "App.Web." and path "/index.html" give "App.Web.index.html"; inner slashes stay, and
            // the name must match exactly.
            return _embeddedResourceSchemeInfo.ResourcesPath + resourceUri.AbsolutePath.Trim('/');
        }
    }
}
