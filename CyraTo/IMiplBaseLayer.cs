namespace CyraTo
{
	/// <summary>
	/// What the processor needs of every layer, image or adjustment (mipl::BaseLayer).
	/// </summary>
	public interface IMiplBaseLayer
	{
		uint GetId();

		void RemoveMask();

		bool IsEnabled();

		void SetEnabled(bool flag);

		uint GetLevel();

		float GetOpacity();

		void SetOpacity(float opacity);

		float GetEffectAmount();

		void SetEffectAmount(float amount);

		BlendModeEnum GetBlendMode();

		void SetBlendMode(BlendModeEnum blendMode);
	}
}
