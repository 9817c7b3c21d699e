/*
 * Ghost reduction strengths, rising from Low at zero to Highest at three.
 */
namespace Common.Infrastructure.Enums
{
    public enum GhostReductionAmount
    {
        Low,
        Medium,
        High,
        Highest
    }
}
