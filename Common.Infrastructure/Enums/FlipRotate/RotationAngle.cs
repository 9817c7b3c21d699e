namespace Common.Infrastructure.Enums.FlipRotate
{
    /// <summary>
    /// Values count quarter turns, so 3 means 270 degrees clockwise.
    /// </summary>
    public enum RotationAngle
    {
        Rotate0 = 0,
        Rotate90 = 1,
        Rotate180 = 2,
        Rotate270 = 3,
        Angle90 = Rotate90,
        Angle180 = Rotate180,
        Angle270 = Rotate270,
        Degrees90 = Rotate90,
        Degrees270 = Rotate270,
    }
}
