/*
 * Gives the shared print model the current Aurora image document, which the base class requests
 * through GetImageDocument.
 */
using Aurora.Core.Documents;
using Common.Core.Interfaces;
using Common.Core.Models.Files;

namespace Aurora.Core.Models.Files
{
    public class AuroraFilePrintModel : FilePrintModel
    {
        protected override IImageDocument GetImageDocument()
        {
            return AuroraImageDocumentContainer.Instance.CurrentImageDocument;
        }
    }
}
