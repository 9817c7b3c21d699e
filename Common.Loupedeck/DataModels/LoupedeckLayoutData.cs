/*
 * Holds a single layout mode, which Json.NET reads and writes as the enum member's name, such as
 * "Crop", rather than its number.
 */
using Common.Loupedeck.Enums;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace Common.Loupedeck.DataModels
{
    internal class LoupedeckLayoutData
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public LoupedeckLayouts mode { get; set; }
    }
}
