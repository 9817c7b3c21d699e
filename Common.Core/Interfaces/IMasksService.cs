namespace Common.Core.Interfaces
{
    /// <summary>
    /// Сервис для осуществления основных функций, связанных с масками
    /// </summary>
    public interface IMasksService
    {
        /// <summary>
        /// Mask methods act on the layout with the given ID.
        /// </summary>
        void ClearMask(uint idLayout);

        void InvertMask(uint idLayout);

        void FillMask(uint idLayout);

        /// <summary>
        /// Copies the mask so PasteMask can put it on another layout.
        /// </summary>
        void CopyMask(uint idLayout);

        /// <summary>
        /// Pastes the mask copied with CopyMask.
        /// </summary>
        void PasteMask(uint idLayout);

        /// <summary>
        /// Turns mask display on or off.
        /// </summary>
        void ShowMask(bool isShow);
    }
}
