/*
 * Chooses which panel is shown: the right panel or the presets panel.
 */
namespace Common.Infrastructure.Enums
{
    public enum PanelsShowEnum
    {
        RightPanel,
        PresetsPanel
    }
}
