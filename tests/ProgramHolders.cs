using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using Aurora.Core.Documents;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using CyraTo;
using Editor;
using Prism.Events;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Test helper: sets the holders up as the program's start does, once per run, as the program
    /// starts once: a second start would give the app-wide stores a new, empty filter catalogue
    /// while the document container keeps the one it loaded, and new command managers beside the
    /// ones the models already took.
    /// </summary>
    internal static class ProgramHolders
    {
        private static readonly object Sync = new object();
        private static bool _started;

        public static void Ensure()
        {
            lock (Sync)
            {
                if (_started)
                {
                    return;
                }

                System.Windows.Application.ResourceAssembly = typeof(AppStart).Assembly;
                AppStart.InitializeHolders(new[] { "App.exe" });
                // File > Open makes the new document, then navigates to Menu before it loads the
                // image: its storage gets the caller-thread events there (see CallerThreadImageStorage).
                EventContainer.EventInstance.EventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(
                    module => WithCallerThreadEvents(AuroraImageDocumentContainer.Instance.CurrentImageDocument),
                    ThreadOption.PublisherThread, true, module => module == NavigationToViewEnum.Menu);
                _started = true;
            }
        }

        /// <summary>
        /// Gives a document made outside File > Open the caller-thread storage events.
        /// </summary>
        public static void WithCallerThreadEvents(IImageDocument document)
        {
            if (document?.ImageStorage is Common.Core.Models.Image.ImageStorage storage)
            {
                document.ImageStorage = new CallerThreadImageStorage(storage);
            }
        }

        /// <summary>
        /// Writes a small image into folder and opens it the way File > Open does
        /// (AuroraImageDocumentContainer.CreateImage), waiting until the new document is announced.
        /// </summary>
        public static async Task<AuroraImageDocument> OpenImage(string folder)
        {
            string image = Path.Combine(folder, "photo.png");
            using (Bitmap bitmap = new Bitmap(80, 60, PixelFormat.Format24bppRgb))
            {
                bitmap.SetPixel(3, 3, Color.Orange);
                bitmap.Save(image, ImageFormat.Png);
            }

            var created = new TaskCompletionSource<IImageDocument>();
            var newDocument = EventContainer.EventInstance.EventAggregator.GetEvent<NewDocumentCreated>();
            SubscriptionToken token = newDocument.Subscribe(document => created.TrySetResult(document), ThreadOption.PublisherThread, true);
            try
            {
                AuroraImageDocumentContainer.Instance.CreateImage(new List<KeyValuePair<string, float>> { new KeyValuePair<string, float>(image, 0f) }, new HDRSettingWrapper());
                Assert.Same(created.Task, await Task.WhenAny(created.Task, Task.Delay(30000)));
            }
            finally
            {
                newDocument.Unsubscribe(token);
            }
            Assert.Same(AuroraImageDocumentContainer.Instance.CurrentImageDocument, created.Task.Result);
            return AuroraImageDocumentContainer.Instance.CurrentImageDocument;
        }
    }
}
