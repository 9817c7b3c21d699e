/*
 * Default slider range for effect parameters, from -100 to 100 and centred on zero.
 */
namespace Common.Infrastructure.Consts
{
    public static class EffectParametersConsts
    {
        public const float DefaultMinimumValue = -100f;
        public const float DefaultMaximumValue = 100f;
    }
}
