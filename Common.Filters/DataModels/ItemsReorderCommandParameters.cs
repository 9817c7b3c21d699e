/*
 * Bundles the dragged item and the item it was moved over into one untyped command parameter for a
 * reorder.
 */
namespace Common.Filters.DataModels
{
    public class ItemsReorderCommandParameters
    {
        public object Item { get; set; }
        public object MovedOver { get; set; }
        public ItemsReorderCommandParameters(object item, object movedOver)
        {
            Item = item;
            MovedOver = movedOver;
        }
    }
}
