namespace Aurora.Layers.DataModels
{
    /// <summary>
    /// The reorder parameters the list behaviour hands to its command. It is the filters' own
    /// parameter type, so one behaviour serves both the layer list and the filter list.
    /// </summary>
    public class ItemsReorderCommandParameters : Common.Filters.DataModels.ItemsReorderCommandParameters
    {
        public ItemsReorderCommandParameters(object item, object movedOver) : base(item, movedOver)
        {
        }
    }
}
