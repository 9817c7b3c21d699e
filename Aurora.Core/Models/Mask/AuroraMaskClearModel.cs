/*
 * Binds the shared mask clear command to the Aurora container's current image document, and runs
 * the base Init as soon as the model is constructed.
 */
using Aurora.Core.Documents;
using Common.Core.Interfaces;
using Common.Core.Models.Mask;
using Common.Core.Models.Mediators.Image;

namespace Aurora.Core.Models.Mask
{
    public class AuroraMaskClearModel : MaskClearModel
    {
        public AuroraMaskClearModel()
        {
            Init();
        }
        protected override IImageDocument GetCurrentDocument()
        {
            return AuroraImageDocumentContainer.Instance.CurrentImageDocument;
        }
    }
}
