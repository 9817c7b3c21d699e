/*
 * Rotates the current document counterclockwise. It is enabled when a document exists, the service
 * allows counterclockwise rotation and the base plugin check passes. A null document returns false
 * before the service is used.
 */
using Common.Core.Interfaces;

namespace Common.Core.Models.Mediators.Image
{
    public abstract class RotateLeftModel : BaseRotateModel
    {
        public override void Execute()
        {
            var document = GetCurrentDocument();
            document.FlipRotateImageService.RotateCCW();
        }

        public override bool CanExecute()
        {
            var document = GetCurrentDocument();

            if (document == null)
            {
                return false;
            }

            return document.FlipRotateImageService.GetCanRotateCCW() && base.CanExecute();
        }
    }
}
