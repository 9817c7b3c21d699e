/*
 * Serves one custom-scheme request from an embedded resource: ProcessRequest opens the stream and,
 * on a background task, stores it with a MIME type taken from the file extension before telling
 * CEF to continue. CEF then reads status, length and type from GetResponseHeaders and pulls the
 * body through ReadResponse. The stream and MIME type are per-instance state, so each request
 * needs its own handler.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Common.WebBrowser.Interfaces;
using CefSharp;

namespace Common.WebBrowser.Helpers
{
    internal class EmbeddedResourceSchemeHandler : IResourceHandler
    {
        private readonly EmbeddedResourceHandler _embeddedResourceHandler;
        private string _mimeType;
        private Stream _stream;

        public EmbeddedResourceSchemeHandler(IEmbeddedResourceSchemeInfo embeddedResourceSchemeInfo)
        {
            _embeddedResourceHandler = new EmbeddedResourceHandler(embeddedResourceSchemeInfo);
        }

        public bool ProcessRequest(IRequest request, ICallback callback)
        {
            var uri = new Uri(request.Url);
            var stream = _embeddedResourceHandler.GetResourceStream(uri);
            if (stream != null)
            {
                // The stream and MIME type are stored inside the task before Continue, so the
                // header and read calls that follow Continue see them set.
                Task.Run(() =>
                {
                    using (callback)
                    {
                        _stream = stream;
                        var fileExtension = Path.GetExtension(uri.AbsolutePath);
                        _mimeType = ResourceHandler.GetMimeType(fileExtension);
                        callback.Continue();
                    }
                });
                return true;
            }
            callback.Dispose();
            return false;
        }

        public void GetResponseHeaders(IResponse response, out long responseLength, out string redirectUrl)
        {
            // Length is 0 when no stream was stored.
            responseLength = _stream?.Length ?? 0;
            redirectUrl = null;

            response.StatusCode = 200;
            response.StatusText = "OK";
            response.MimeType = _mimeType;
        }

        public bool ReadResponse(Stream dataOut, out int bytesRead, ICallback callback)
        {
            callback.Dispose();
            if (_stream == null)
            {
                bytesRead = 0;
                return false;
            }

            // The buffer is sized to dataOut, so each call reads at most that many bytes from the
            // resource.
            var buffer = new byte[dataOut.Length];
            bytesRead = _stream.Read(buffer, 0, buffer.Length);
            dataOut.Write(buffer, 0, buffer.Length);

            return bytesRead > 0;
        }

        public bool CanGetCookie(Cookie cookie)
        {
            return true;
        }

        public bool CanSetCookie(Cookie cookie)
        {
            return true;
        }

        public void Cancel()
        {
        }

        public void Dispose()
        {
        }
    }
}
