/*
 * Chooses a hotspot glyph: splitter, plus, minus, or just the outer circle.
 */
namespace Common.Styles.Cursor.Enums
{
    public enum HotspotType
    {
        HorizontalSplitter,
        Plus,
        Minus,
        OuterCircleOnly
    }
}
