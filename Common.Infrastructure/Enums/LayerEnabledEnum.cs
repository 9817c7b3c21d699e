/*
 * Three layer states: Enable is 0, DisableInHierarchy is 1 and DisableByUser is 2. Every other
 * name is an alias of one of them.
 */
namespace Common.Infrastructure.Enums
{
    public enum LayerEnabledEnum
    {
        Enable,
        DisableInHierarchy,
        DisableByUser,
        Disabled = DisableByUser,
        Enabled = Enable,
        Invisible = DisableByUser,
        LayerIsDisabled = DisableByUser,
        ReadOnly = DisableInHierarchy,
        Show = Enable,
        Standart = Enable,
        Visible = Enable,
    }
}
