/*
 * Defines BiColorToning, whose properties fetch this filter's effects by key on each read, and
 * BiColorToningPreset, a plain holder pairing a top and a bottom WPF Color with an optional
 * caption and a flag for showing a colour box.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;
using System.Windows.Media;

namespace Aurora.Filters.Models.Filters
{
    public class BiColorToning : FilterModel
    {
        public BiColorToning(FiltersGroupModel preset, IFilterDTO filter)
            : base(preset, filter)
        {
        }

        public EffectModel Amount => GetEffect("Amount");

        public EffectModel HueTop => GetEffect("HueTop");
        public EffectModel SaturationTop => GetEffect("SaturationTop");
        public EffectModel LightnessTop => GetEffect("LightnessTop");

        public EffectModel HueBottom => GetEffect("HueBottom");
        public EffectModel SaturationBottom => GetEffect("SaturationBottom");
        public EffectModel LightnessBottom => GetEffect("LightnessBottom");

        /// <summary>
        /// The enable switches are also EffectModel values fetched by key, so they go through the
        /// same effect path as the numeric settings.
        /// </summary>
        public EffectModel TopColorEnabled => GetEffect("TopColorEnabled");
        public EffectModel BottomColorEnabled => GetEffect("BottomColorEnabled");

        public EffectModel Blend => GetEffect("Blend");
        /// <summary>
        /// Shift reads the "VerticalShift" key; its property name drops the Vertical part.
        /// </summary>
        public EffectModel Shift => GetEffect("VerticalShift");
        public EffectModel Rotation => GetEffect("Rotation");

        public EffectModel Preset => GetEffect("Preset");
    }

    public class BiColorToningPreset
    {
        public string Caption { get; set; }

        public Color ColorTop { get; set; }
        public Color ColorBottom { get; set; }

        public bool DoShowColorBox { get; set; }

        /// <summary>
        /// Caption defaults to null and DoShowColorBox to true when callers pass only the two
        /// colours.
        /// </summary>
        public BiColorToningPreset(Color colorTop, Color colorBottom, string caption = null, bool doShowColorBox = true)
        {
            ColorTop = colorTop;
            ColorBottom = colorBottom;

            Caption = caption;
            DoShowColorBox = doShowColorBox;
        }
    }
}
