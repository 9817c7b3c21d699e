namespace Common.MVVM.DataModels
{
    /// <summary>
    /// Size and placement of an effect popup: its size, the element it points at (by name), its
    /// offsets from that element, and where its pointer corner sits.
    /// </summary>
    public class PopupInfo
    {
        public PopupInfo()
        {
        }

        public PopupInfo(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>
        /// Name of the element in the main window the popup is placed beside.
        /// </summary>
        public string UIElementName { get; set; }

        public double HorizontalOffset { get; set; }

        public double VerticalOffset { get; set; }

        /// <summary>
        /// Distance of the pointer corner from the popup's right edge.
        /// </summary>
        public double CornerHorizontalOffset { get; set; }

        /// <summary>
        /// True when the pointer corner is on the top edge, false when on the bottom edge.
        /// </summary>
        public bool IsCornerAtTop { get; set; }
    }
}
