namespace Common.Styles.Cursor.Native.Types
{
    // The Graphics Device Interface (GDI) supports two ways (bitmap types) of defining colors for bitmaps: bitmaps that specify colors directly and bitmaps that use a color table

    internal class ColorsDataType
    {
        /// <summary>
        /// *
        /// The system palette will be used; there are no tables of RGB values.explicit RGB values (for example, 0x00FF0000 specifies blue);
        /// indexes into the currently realized logical palette (for example, 0x00000012 specifies entry 18 in the logical palette);
        /// PALETTEINDEX or PALETTERGB macros may optionally be used instead (colors bitmaps that specify colors directly + use a color table).
        /// *
        /// </summary>
        internal const int DIB_RGB_COLORS = 0;
    }
}
