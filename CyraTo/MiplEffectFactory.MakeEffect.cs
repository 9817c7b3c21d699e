namespace CyraTo
{
	public partial class MiplEffectFactory
	{
		/// <summary>
		/// A new effect with every parameter at its default; null for a name the engine does not
		/// know.
		/// </summary>
		public unsafe MiplEffect makeEffectWithID(string nameEffect, uint idEffect)
		{
			global::mipl.Effect* effect = MiplNative.CreateEffect(nameEffect);
			if (effect == null)
			{
				return null;
			}
			return new MiplEffect(new EffectHandle(effect), idEffect);
		}

		/// <summary>
		/// The image is what the effect will work on; the stand-in engine's effects do not depend
		/// on it.
		/// </summary>
		public MiplEffect makeEffectWithID(string nameEffect, uint idEffect, MiplImage image)
		{
			return makeEffectWithID(nameEffect, idEffect);
		}

		public object GetOptionalData(MiplEffect effect, string nameParameter)
		{
			if (effect == null)
			{
				return null;
			}
			return effect.GetOptionalData(nameParameter);
		}

		public OptionalDataEnum GetOptionalDataType(MiplEffect effect, string nameParameter)
		{
			return MiplNative.ClassifyOptionalData(GetOptionalData(effect, nameParameter));
		}
	}
}
