/*
 * Carries one incoming message with its command-or-adjustment type, name, identifier, step delta
 * and parameters; it counts as valid only when Name is neither null nor empty.
 */
using Common.Loupedeck.Enums;


namespace Common.Loupedeck.DataModels
{
    internal class LoupedeckRecievedData
    {
        public LoupedeckCommandType Type { get; set; }
        public string Name { get; set; }
        public string Identifier { get; set; }
        public int DeltaValue { get; set; }
        public string CommandParameters { get; set; }
        public bool IsValid { get { return !string.IsNullOrEmpty(Name); } }
    }
}
