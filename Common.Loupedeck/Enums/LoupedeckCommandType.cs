/*
 * Tells whether a received message is a discrete command or an adjustment.
 */
namespace Common.Loupedeck.Enums
{
    internal enum LoupedeckCommandType
    {
        Command,
        Adjustments
    }
}
