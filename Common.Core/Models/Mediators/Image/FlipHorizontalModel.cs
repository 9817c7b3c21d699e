/*
 * Flips the current document horizontally through its FlipRotateImageService. It is enabled when a
 * document exists and the service reports that flipping is possible. Execute does not check for a
 * null document.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Mediators.Image
{
    public abstract class FlipHorizontalModel : CommandMediator
    {
        protected abstract IImageDocument GetCurrentDocument();

        public override void Execute()
        {
            var document = GetCurrentDocument();
            document.FlipRotateImageService.FlipHorizontal();
        }

        public override bool CanExecute()
        {
            var document = GetCurrentDocument();

            return document != null && document.FlipRotateImageService.GetCanFlip();
        }
    }
}
