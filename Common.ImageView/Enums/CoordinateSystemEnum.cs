namespace Common.ImageView.Enums
{
    /// <summary>
    /// Система координат, в которой передаются точки событий рисования.
    /// </summary>
    public enum CoordinateSystemEnum
    {
        /// <summary>
        /// Координаты изображения.
        /// </summary>
        Image,

        /// <summary>
        /// Координаты элемента отображения.
        /// </summary>
        View
    }
}
