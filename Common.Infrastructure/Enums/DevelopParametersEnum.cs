/*
 * Raw develop options. ChromaticAberration and LensCorrection continue implicitly as 3 and 4.
 */
namespace Common.Infrastructure.Enums
{
    public enum DevelopParametersEnum
    {
        FixLensDistortion = 0,
        RemoveChromaticAberration = 1,
        Defringe = 2,
        ChromaticAberration,
        LensCorrection,
    }
}
