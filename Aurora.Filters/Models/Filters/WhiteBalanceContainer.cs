/*
 * Adds Temperature and Tint effects to a FilterPresetModel and supplies the preset hooks: a
 * translated group name, the default preset name As Shot, and the list of effects that presets act
 * on. ToggleShowPicker moves between the white balance picker module and the channel mixer module.
 * It tells the filter group about this filter's DTO before it enters the picker.
 */
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using System;
using System.Collections.Generic;

namespace Aurora.Filters.Models.Filters
{
    public class WhiteBalanceContainer : FilterPresetModel
    {
        public WhiteBalanceContainer(FiltersGroupModel filtersGroup, IFilterDTO filter) : base(filtersGroup, filter)
        {
        }
        public EffectModel Temperature
        {
            get { return GetEffect("Temperature"); }
        }
        public EffectModel Tint
        {
            get { return GetEffect("Tint"); }
        }
        public bool IsPickerMode
        {
            // Computed from navigation rather than stored, so it is true only while
            // WhiteBalanceLayerModule is the current module.
            get { return NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.WhiteBalanceLayerModule; }
        }

        /// <summary>
        /// Toggles the white balance mode.
        /// </summary>
        internal void ToggleShowPicker()
        {
            if (IsPickerMode)
            {
                // Leaving picker mode always goes to the channel mixer module, whatever module was
                // open before the picker.
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.ChannelMixerModule);
            }
            else
            {
                // The group is notified with this filter's DTO before navigation, so listeners see
                // it before the module switch.
                RaisePickerFilterChanged();
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.WhiteBalanceLayerModule);
            }


        }

        private void RaisePickerFilterChanged()
        {
            var group = GetFiltersGroupModel();
            group.RaisePickerFilterChanged(GetDTO());
        }

        protected override String GetPresetEffectsGroupName()
        {
            // The group name is translated on each call, so it follows the current translation.
            return TranslatorExtension.Translate("White Balance");
        }
        protected override string GetDefaultValuesPresetName()
        {
            // Returned as a fixed untranslated string, unlike the group name.
            return "As Shot";
        }

        protected override List<EffectModel> GetPresetEffects()
        {
            // Only these two effects are listed, so subclasses such as HDRBasic get presets
            // covering Temperature and Tint alone unless they override this.
            return new List<EffectModel>() { Temperature, Tint };
        }
    }
}
