/*
 * Base for print commands. A subclass supplies the image document and Execute prints its current
 * image through PrintHelper. CanExecute allows this only in the same eleven modules the export
 * base accepts.
 */
using System.Windows;
using System.Windows.Media;
using Common.Core.Containers;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Files
{
    public abstract class FilePrintModel : CommandMediator
    {
        protected abstract IImageDocument GetImageDocument();

        public override void Execute()
        {
            IImageDocument doc = this.GetImageDocument();
            // A null document ends Execute without printing or reporting anything.
            if (doc == null)
            {
                return;
            }
            // Prints the image of the storage's current entry, so doc.ImageStorage and its
            // ImageCurrent are expected to be set by now.
            PrintHelper.Print(doc.ImageStorage.ImageCurrent.Image);
        }

        public override bool CanExecute()
        {
            bool b = false;
            // Any module outside the listed cases leaves b false.
            switch (NavigationManager.Instance.GetCurrentModule())
            {
                case NavigationToViewEnum.Develop:
                case NavigationToViewEnum.Effects:
                case NavigationToViewEnum.Light:
                case NavigationToViewEnum.Color:
                case NavigationToViewEnum.BlackWhite:
                case NavigationToViewEnum.Infrared:
                case NavigationToViewEnum.Portrait:
                case NavigationToViewEnum.Creative:
                case NavigationToViewEnum.Detail:
                case NavigationToViewEnum.Replace:
                case NavigationToViewEnum.Macro:
                    b = true;
                    break;
            }
            return b;
        }
    }
}
