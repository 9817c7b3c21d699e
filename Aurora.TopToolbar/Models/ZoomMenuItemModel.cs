/*
 * Holds one zoom menu entry: a display name and its zoom value.
 */
namespace Aurora.TopToolbar.Models
{
    public class ZoomMenuItemModel
    {
        public string Name { get; set; }
        public double Value { get; set; }

        public ZoomMenuItemModel() {}
    }
}
