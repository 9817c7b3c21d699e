/*
 * Pairs a preset model with an amount as a fraction; the list view model turns it into a rounded
 * percent.
 */
using Common.Core.DataModels;
using Common.PresetsList.Models;

namespace Common.PresetsList.PresetListEventArgs
{
    public class AmountPresetEventAgrs : PresetEventArgs
    {
        public double Amount { get; private set; }

        public AmountPresetEventAgrs(PresetItemModel model, double amount) : base(model)
        {
            Amount = amount;
        }
    }
}
