/*
 * Passes a ColorTemperature model straight to the white-balance container base and adds nothing
 * else.
 */
using Aurora.Filters.Models.Filters;

namespace Aurora.Filters.ViewModels.Filters
{
    public class ColorTemperatureViewModel : WhiteBalanceContainerViewModel
    {
        public ColorTemperatureViewModel(ColorTemperature model) : base(model)
        {
        }
    }
}
