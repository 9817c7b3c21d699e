using Aurora.Core.Documents;
using Common.Core.Interfaces;
using Common.Core.Models.Mediators.Image;

namespace Aurora.Core.Models.Image
{
    /// <summary>
    /// Removes chromatic aberration on the current layer of the document that is current when the command runs.
    /// </summary>
    internal class AuroraRemoveChromaticAberrationModel : RemoveChromaticAberrationModel
    {
        protected override IImageDocument GetCurrentDocument() => AuroraImageDocumentContainer.Instance.CurrentImageDocument;
    }
}
