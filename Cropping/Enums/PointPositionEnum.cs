namespace Cropping.Enums
{
    /// <summary>
    /// Where a crop handle sits on the crop frame. None means no handle is in use; Inside is the
    /// area within the frame.
    /// </summary>
    public enum PointPositionEnum
    {
        None,
        Inside,
        Left,
        Top,
        Right,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
