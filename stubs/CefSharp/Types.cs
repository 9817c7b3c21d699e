// Stand-in for Cookie, ContextMenuHandler, FrameLoadEndEventArgs and ResourceHandler.GetMimeType of the CefSharp browser engine (not served by any package registry here).
using System;
using System.Collections.Generic;

namespace CefSharp
{
    /// <summary>
    /// A cookie of a request.
    /// </summary>
    public class Cookie
    {
    }

    /// <summary>
    /// The default context menu handler (the stand-in shows no menu).
    /// </summary>
    public class ContextMenuHandler : IContextMenuHandler
    {
    }

    /// <summary>
    /// Data of the FrameLoadEnd event.
    /// </summary>
    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IFrame frame)
        {
            Frame = frame;
        }

        /// <summary>
        /// The frame that has loaded.
        /// </summary>
        public IFrame Frame { get; }
    }

    /// <summary>
    /// Helpers for resource handlers.
    /// </summary>
    public class ResourceHandler
    {
        private static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".html", "text/html" },
            { ".htm", "text/html" },
            { ".css", "text/css" },
            { ".js", "application/javascript" },
            { ".json", "application/json" },
            { ".xml", "text/xml" },
            { ".txt", "text/plain" },
            { ".png", "image/png" },
            { ".jpg", "image/jpeg" },
            { ".jpeg", "image/jpeg" },
            { ".gif", "image/gif" },
            { ".svg", "image/svg+xml" },
            { ".ico", "image/x-icon" },
            { ".webp", "image/webp" },
            { ".woff", "font/woff" },
            { ".woff2", "font/woff2" },
            { ".ttf", "font/ttf" },
            { ".otf", "font/otf" },
            { ".eot", "application/vnd.ms-fontobject" },
            { ".mp4", "video/mp4" },
            { ".webm", "video/webm" },
            { ".mp3", "audio/mpeg" },
            { ".pdf", "application/pdf" }
        };

        /// <summary>
        /// The MIME type of a file extension (with or without the dot); application/octet-stream
        /// when unknown.
        /// </summary>
        public static string GetMimeType(string extension)
        {
            if (string.IsNullOrEmpty(extension))
            {
                return "application/octet-stream";
            }
            if (!extension.StartsWith(".", StringComparison.Ordinal))
            {
                extension = "." + extension;
            }
            string mimeType;
            return MimeTypes.TryGetValue(extension, out mimeType) ? mimeType : "application/octet-stream";
        }
    }
}
