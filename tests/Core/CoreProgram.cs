using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Aurora.Core.Documents;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using CyraTo;
using Editor;
using Prism.Events;
using Xunit;

namespace Tests.Core
{
    /// <summary>
    /// Test helper: starts the holders as the program does and opens an image the way File > Open
    /// does (AuroraImageDocumentContainer.CreateImage), in a temp folder of the test's own.
    /// </summary>
    public abstract class CoreProgram : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "core-" + Guid.NewGuid().ToString("N"));

        protected CoreProgram()
        {
            Directory.CreateDirectory(Folder);
            ProgramHolders.Ensure();
        }

        public virtual void Dispose()
        {
            Directory.Delete(Folder, true);
        }

        protected Task<AuroraImageDocument> OpenImage()
        {
            return ProgramHolders.OpenImage(Folder);
        }

        protected static IEffectDTO Effect(IImageDocument document, string filterName, string paramName)
        {
            IFilterDTO filter = document.LayersManager.CurrentLayer.FiltersGroup.Filters.First(f => f.Name == filterName);
            return filter.Effects.First(e => e.ParamName == paramName);
        }
    }
}
