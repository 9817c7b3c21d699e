using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using Aurora.Core.Documents;
using Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Logics;
using CyraTo;
using Editor;

namespace Tests.Filters
{
    /// <summary>
    /// Test helper: sets up the holders as the program's start does and opens documents through the
    /// document container, as the load dialog does.
    /// </summary>
    internal static class ProgramSetup
    {
        /// <summary>
        /// Opens a small image in a new document, as the load dialog does.
        /// </summary>
        public static AuroraImageDocument NewDocument()
        {
            string folder = Path.Combine(Path.GetTempPath(), "t-aurora-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                return ProgramHolders.OpenImage(folder).GetAwaiter().GetResult();
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// UIThread subscribers are reached through the synchronization context the event
        /// aggregator was made on, so a test waits for what they do.
        /// </summary>
        public static void WaitFor(Func<bool> condition, string what, int seconds = 20)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException(what);
                }
                Thread.Sleep(10);
            }
        }
    }
}
