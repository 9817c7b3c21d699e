/*
 * Looks up effect parameters and optional parameter data. When only a name is given, it first
 * builds an effect through makeEffectWithID with ID 0.
 */
using System.Collections.Generic;

namespace CyraTo
{
	public partial class MiplEffectFactory
	{
		public List<MiplParameter> GetEffectParameters(MiplEffect effect)
		{
			// A null effect yields null instead of throwing.
			if (effect == null)
			{
				return null;
			}
			return effect.GetParameters();
		}

		public List<MiplParameter> GetEffectParameters(string nameEffect)
		{
			MiplEffect miplEffect = makeEffectWithID(nameEffect, 0u);
			List<MiplParameter> result;
			if (miplEffect == null)
			{
				result = null;
			}
			else
			{
				result = miplEffect.GetParameters();
			}
			return result;
		}

		public object GetOptionalData(string nameEffect, string nameParameter)
		{
			// makeEffectWithID can return null, as checked above; the result is passed on to the
			// other overload unchecked.
			MiplEffect miplEffect = makeEffectWithID(nameEffect, 0u);
			return GetOptionalData(miplEffect, nameParameter);
		}

		public OptionalDataEnum GetOptionalDataType(string nameEffect, string nameParameter)
		{
			MiplEffect miplEffect = makeEffectWithID(nameEffect, 0u);
			return GetOptionalDataType(miplEffect, nameParameter);
		}
	}
}
