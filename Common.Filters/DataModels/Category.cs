/*
 * Named group of adjustment layers. Neither property raises a change notification, so replacing
 * either one is not seen by bindings.
 */
using System.Collections.ObjectModel;
using Common.MVVM;

namespace Common.Filters.DataModels
{
    public class Category : ObservableItem
    {
        public string Name { get; set; }
        public ObservableCollection<AdjustmentLayer> AdjustmentLayers { get; set; }
    }
}
