/*
 * Holds three strings: a mode name and two icon paths, one for the on state.
 */
namespace Common.UserControls.Controls
{
    internal class MaskModeComboboxItem
    {
        public string ModeName { get; set; }
        public string ModeIconPath { get; set; }
        public string ModeIconPathOn { get; set; }
    }
}
