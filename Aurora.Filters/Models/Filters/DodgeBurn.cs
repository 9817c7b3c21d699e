/*
 * Models a dodge-and-burn filter that counts as changed when its opacity amount moved or when a
 * painted mask exists in its nested sub-filters. The constructor creates the OpacityModel and
 * subscribes to FilterUpdated, so the amount is refreshed whenever the base raises an update.
 * TogglePainting moves the app between the painting module and the channel mixer module. It
 * announces the current layer before it enters painting.
 */
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using System.Linq;
using System.Windows;

namespace Aurora.Filters.Models.Filters
{
    public class DodgeBurn : FilterModel
    {

        private OpacityModel _amount;

        public DodgeBurn(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
            // _amount is assigned before the handler is attached, so OnFilterUpdate never finds it
            // null.
            _amount = new OpacityModel(this);
            this.FilterUpdated += OnFilterUpdate;
        }

        public OpacityModel Amount
        {
            get { return _amount; }
        }


        public bool IsDodgeBurnMode 
        {
            // Computed from navigation state rather than stored, so it is true only while
            // DodgeBurnLayerModule is the current module.
            get {return NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.DodgeBurnLayerModule; }
        }

        private void OnFilterUpdate()
        {
            Amount.UpdateModel(null);
        }
        


        /// <summary>
        /// Toggles the dodge and burn painting module.
        /// </summary>
        public void TogglePainting()
        {
            if (IsDodgeBurnMode)
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.ChannelMixerModule);
            }
            else
            {
                // Raised before navigation, so listeners learn the current layer and this filter's
                // DTO before the module switch happens.
                RaiseDodgeBurnLayerFilterChanged();
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.DodgeBurnLayerModule);
            }
        }

        internal override bool IsFilterChanged()
        {           
            // A painted mask makes the filter count as changed even when the amount is untouched.
            if(IsMaskExist())
            {
                return true;
            }
            return Amount.IsValueChanged;
        }

        public IFilterDTO GetBrushFilter()
        {
            // Searches two levels down: first the BrushContainer sub-filter, then that container's
            // first Brush sub-filter. The null-conditional operators return null if either list or
            // either match is missing.
            return GetDTO().SubFilters?.FirstOrDefault(x => x.FilterType == Common.Infrastructure.Enums.Filters.BrushContainer)?
                            .SubFilters?.FirstOrDefault(x => x.FilterType == Common.Infrastructure.Enums.Filters.Brush);

            

        }

        private bool IsMaskExist()
        {
            var filterDto = GetBrushFilter();

            if (filterDto == null)
                return false;

            if (filterDto.Mask == null)
                return false;

            return true;
        }

        private void RaiseDodgeBurnLayerFilterChanged()
        {
            FiltersGroupModel preset = GetFiltersGroupModel();
            var layer = preset.GetCurrentLayer();
            preset.RaiseDodgeBurnLayerFilterChanged(layer,GetDTO());
        }
    }
}
