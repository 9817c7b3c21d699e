/*
 * Binds the shared mask show command to the Aurora container's current image document, and runs
 * the base Init on construction.
 */
using Aurora.Core.Documents;
using Common.Core.Interfaces;
using Common.Core.Models.Mask;
using Common.Core.Models.Mediators.Image;

namespace Aurora.Core.Models.Mask
{
    public class AuroraMaskShowModel : MaskShowModel
    {
        public AuroraMaskShowModel()
        {
            Init();
        }

        protected override IImageDocument GetCurrentDocument()
        {
            return AuroraImageDocumentContainer.Instance.CurrentImageDocument;
        }
    }
}
