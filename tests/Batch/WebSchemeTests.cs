/*
 * Drives the embedded-resource scheme handler factory through small fakes of the browser's
 * request, response and callback types, so no browser is started. A request goes to Create, and
 * ProcessRequest accepts or declines it. The callback's Continue tells the test the headers are
 * ready, after which ReadResponse is called until it returns false.
 */
using System;
using System.IO;
using System.Threading;
using Aurora.WebView.Consts;
using Aurora.WebView.DataModels;
using Aurora.WebView.Helpers;
using CefSharp;
using Common.WebBrowser.Helpers;
using Editor;
using Xunit;

namespace Tests.Batch
{
    /// <summary>
    /// The browser's custom scheme: each request gets a handler from the factory that serves an
    /// embedded resource of the program, or declines when there is none.
    /// </summary>
    public class WebSchemeTests
    {
        private class Request : IRequest
        {
            public string Url { get; set; }
        }

        private class Response : IResponse
        {
            public int StatusCode { get; set; }
            public string StatusText { get; set; }
            public string MimeType { get; set; }
        }

        private class Callback : ICallback
        {
            /// <summary>
            /// Continued is set when the handler calls Continue, letting a test wait for processing
            /// that may finish on another thread. Disposed records that the handler released the
            /// callback.
            /// </summary>
            public readonly ManualResetEventSlim Continued = new ManualResetEventSlim();
            public bool Disposed;
            public void Continue() { Continued.Set(); }
            public void Dispose() { Disposed = true; }
        }

        /// <summary>
        /// The shared factory maps the "resource" scheme to manifest resources whose names start
        /// with "App.Resources." in the program's assembly. A URL ending in EffectsInfo.plist is
        /// served from App.Resources.EffectsInfo.plist, the same resource the first test reads
        /// directly.
        /// </summary>
        private static readonly EmbeddedResourceSchemeHandlerFactory Factory =
            new EmbeddedResourceSchemeHandlerFactory(new EmbeddedResourceSchemeInfo("resource", "App.Resources.", typeof(AppStart).Assembly));

        [Fact]
        public void SchemeServesAnEmbeddedFileWhole()
        {
            var request = new Request { Url = "resource://res/EffectsInfo.plist" };
            var handler = Factory.Create(null, null, "resource", request);
            var callback = new Callback();

            // A true result means the handler took the request. The wait allows up to 5000 ms for
            // it to call Continue.
            Assert.True(handler.ProcessRequest(request, callback));
            Assert.True(callback.Continued.Wait(5000));
            var response = new Response();
            handler.GetResponseHeaders(response, out long length, out string redirect);

            byte[] expected;
            using (var resource = typeof(AppStart).Assembly.GetManifestResourceStream("App.Resources.EffectsInfo.plist"))
            using (var copy = new MemoryStream())
            {
                resource.CopyTo(copy);
                expected = copy.ToArray();
            }
            Assert.Equal(200, response.StatusCode);
            // The length in the headers has to match the resource's byte count exactly.
            Assert.Equal(expected.Length, length);
            Assert.Null(redirect);

            // The engine hands a fixed-size buffer each time and takes bytesRead of it.
            var served = new MemoryStream();
            var buffer = new byte[4096];
            // A new MemoryStream over the same buffer starts each write at offset zero. The read
            // bytes are appended to served, and the loop ends when ReadResponse returns false.
            while (handler.ReadResponse(new MemoryStream(buffer), out int read, new Callback()))
            {
                served.Write(buffer, 0, read);
            }
            Assert.Equal(expected, served.ToArray());
        }

        [Fact]
        public void ProgramsSchemeServesTheTutorialPage()
        {
            // This factory is built from the program's own SchemeHandler info rather than the
            // fixed info used by the other tests.
            var factory = new EmbeddedResourceSchemeHandlerFactory(new SchemeHandler().GetEmbeddedResourceSchemeInfo());
            var request = new Request { Url = OfflineUri.Tutorial };
            var callback = new Callback();

            Assert.True(factory.Create(null, null, "resource", request).ProcessRequest(request, callback));
            Assert.True(callback.Continued.Wait(5000));
        }

        [Fact]
        public void SchemeDeclinesAFileTheProgramDoesNotHold()
        {
            var request = new Request { Url = "resource://res/missing.html" };
            var callback = new Callback();

            // On declining, the handler returns false and also disposes the callback, which the
            // second check confirms.
            Assert.False(Factory.Create(null, null, "resource", request).ProcessRequest(request, callback));
            Assert.True(callback.Disposed);
        }
    }
}
