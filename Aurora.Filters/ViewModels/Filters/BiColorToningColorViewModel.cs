/*
 * Exposes three colour boxes, one for each of hue, saturation and lightness, each built from its
 * own effect model. SetColor converts one RGB colour to HSL and pushes each component into its box
 * through that box's update command.
 */
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;
using Common.Filters.Helpers;
using Common.MVVM;
using System.Windows.Controls;
using System.Windows.Media;

namespace Aurora.Filters.ViewModels.Filters
{
    public class BiColorToningColorViewModel : ObservableItem
    {
        public ColorboxViewModel Hue { get; set; }
        public ColorboxViewModel Saturation { get; set; }
        public ColorboxViewModel Lightness { get; set; }

        public BiColorToningColorViewModel(EffectModel hueModel, EffectModel saturationModel, EffectModel lightnessModel)
        {
            Hue = new ColorboxViewModel(hueModel);
            Saturation = new ColorboxViewModel(saturationModel);
            Lightness = new ColorboxViewModel(lightnessModel);
        }

        /// <summary>
        /// A box whose UpdateValueCommand is null is skipped, and the other components are still
        /// set.
        /// </summary>
        public void SetColor(Color color)
        {
            ColorHSL hsl = ColorsHelper.ConvertRGBtoHSL(color);
            Hue.UpdateValueCommand?.Execute(hsl.Hue);
            Saturation.UpdateValueCommand?.Execute(hsl.Saturation);
            Lightness.UpdateValueCommand?.Execute(hsl.Lightness);
        }
    }
}
