/*
 * Names three cursor kinds: open hand, closed hand and picker.
 */
namespace Common.Styles.Cursor.Enums
{
    public enum CursorEnum
    {
        HandOpen,
        HandClosed,
        Picker
    }
}
