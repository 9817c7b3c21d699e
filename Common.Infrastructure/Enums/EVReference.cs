/*
 * Which exposure level serves as the reference, or none. Values follow declaration order.
 */
namespace Common.Infrastructure.Enums
{
    public enum EVReference
    {
        LowestEV,
        MediumEV,
        HighestEV,
        LastReference,
        NoReference,
    };
}
