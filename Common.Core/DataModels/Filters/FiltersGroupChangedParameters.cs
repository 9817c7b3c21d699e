/*
 * Carries a layer ID, a filters group DTO and an optional filter to scroll to; the private setters
 * mean all three are fixed by the constructor, and ScrollToFilter stays null when a caller passes
 * only two arguments.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Filters
{
    public class FiltersGroupChangedParameters
    {
        public uint LayerID { get; private set; }
        public IFiltersGroupDTO FiltersGroup { get; private set; }
        public IFilterDTO ScrollToFilter { get; private set; }

        public FiltersGroupChangedParameters(
            uint layerID,
            IFiltersGroupDTO filtersGroup,
            IFilterDTO scrollToFilter = null)
        {
            LayerID = layerID;
            FiltersGroup = filtersGroup;
            ScrollToFilter = scrollToFilter;
        }
    }
}
