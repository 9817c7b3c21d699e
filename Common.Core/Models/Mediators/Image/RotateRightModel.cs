/*
 * Rotates the current document clockwise. It is enabled when a document exists, the service allows
 * clockwise rotation and the base plugin check passes. A null document returns false before the
 * service is used.
 */
using Common.Core.Interfaces;

namespace Common.Core.Models.Mediators.Image
{
    public abstract  class RotateRightModel : BaseRotateModel
    {
        public override void Execute()
        {
            var document = GetCurrentDocument();
            document.FlipRotateImageService.RotateCW();
        }

        public override bool CanExecute()
        {
            var document = GetCurrentDocument();

            if(document == null)
            {
                return false;
            }

            return document.FlipRotateImageService.GetCanRotateCW() && base.CanExecute();
        }
    }
}
