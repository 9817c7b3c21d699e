/*
 * Read-only named effect parameter with a float value, bounds and a default.
 */
namespace Common.Core.Interfaces
{
	public interface IEffectParameter
	{
		string Name { get; }

		float Value { get; }

		float MinimumValue { get; }

		float MaximumValue { get; }

		float DefaultValue { get; }
	}
}
