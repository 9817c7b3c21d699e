/*
 * Binds the shared mask invert command to the Aurora container's current image document, and runs
 * the base Init as soon as it is constructed.
 */
using Aurora.Core.Documents;
using Common.Core.Interfaces;
using Common.Core.Models.Mask;
using Common.Core.Models.Mediators.Image;

namespace Aurora.Core.Models.Mask
{
    public class AuroraMaskInvertModel : MaskInvertModel
    {
        public AuroraMaskInvertModel()
        {
            Init();
        }
        protected override IImageDocument GetCurrentDocument()
        {
            return AuroraImageDocumentContainer.Instance.CurrentImageDocument;
        }
    }
}
