/*
 * Binds the shared vertical flip command to whichever image document the Aurora container
 * currently holds.
 */
using Aurora.Core.Documents;
using Common.Core.Interfaces;
using Common.Core.Models.Mediators.Image;

namespace Aurora.Core.Models.Image
{
    internal class AuroraFlipVerticalModel : FlipVerticalModel
    {
        protected override IImageDocument GetCurrentDocument() => AuroraImageDocumentContainer.Instance.CurrentImageDocument;
    }
}
