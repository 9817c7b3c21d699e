/*
 * Pairs a new numeric value with the develop parameter it applies to; both are stored as passed,
 * with no range check.
 */
using Common.Infrastructure.Enums;

namespace Common.Core.DataModels.Parameters
{
    public class DevelopParametersChangedParameters
    {
        public double Value { get; set; }
        public DevelopParametersEnum Type { get; set; }

        public DevelopParametersChangedParameters(double value, DevelopParametersEnum type)
        {
            Value = value;
            Type = type;
        }
    }
}
