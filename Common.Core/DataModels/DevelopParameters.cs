/*
 * Holds three lens-development amounts, all starting at zero and settable only inside the
 * assembly, plus string constants naming a lens-correction effect and its on-switches.
 */
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;

namespace Common.Core.DataModels
{
    public class DevelopParameters : System.ICloneable
    {
        public DevelopParameters()
        {
            FixLensDistortion = 0.0;
            RemoveChromaticAberration = 0.0;
            Defringe = 0.0;
        }
        public double FixLensDistortion { get; internal set; }
        public double RemoveChromaticAberration { get; internal set; }
        public double Defringe { get; internal set; }

        /// <summary>
        /// A memberwise copy is enough because every instance field is a double, so the clone
        /// shares no references with the original; the constants are static and not part of the
        /// copy.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        public const string MiplEffectName = "MIPLLensCorrectionEffect";
        public const string AutoLensCorrectionOn = "AutoLensCorrectionOn";
        public const string ChromaticAberrationOn = "ChromaticAberrationOn";
        public const string DefringeOn = "DefringeOn";
    }
}
