/*
 * Pairs a layer with a filters amount; the double is stored unchecked, so no range is enforced
 * here.
 */
using Common.Core.Interfaces;

namespace Common.Core.DataModels.Parameters
{
    public class FiltersAmountChangedParameters
    {
        public ILayer Layer { get; set; }
        public double Amount { get; set; }

        public FiltersAmountChangedParameters(
            ILayer layer,
            double amount)
        {
            Layer = layer;
            Amount = amount;
        }
    }
}
