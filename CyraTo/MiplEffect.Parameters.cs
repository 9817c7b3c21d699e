using System.Collections.Generic;

namespace CyraTo
{
	public partial class MiplEffect
	{
		internal MiplEffect(EffectHandle effect, uint id)
		{
			_effect = effect;
			_id = id;
		}

		internal unsafe global::mipl.Effect* GetNativeEffect()
		{
			return _effect.op_MemberSelection();
		}

		/// <summary>
		/// A wrapper for each of the effect's parameters, in the effect's order.
		/// </summary>
		public unsafe List<MiplParameter> GetParameters()
		{
			int count = MiplNative.GetEffectParameterCount(GetNativeEffect());
			List<MiplParameter> parameters = new List<MiplParameter>(count);
			for (int i = 0; i < count; i++)
			{
				parameters.Add(new MiplParameter(new ParameterHandle(MiplNative.GetEffectParameter(GetNativeEffect(), i))));
			}
			return parameters;
		}

		/// <summary>
		/// An unknown parameter name is ignored.
		/// </summary>
		public unsafe void SetParameterValue(string nameParameter, float value)
		{
			MiplNative.SetEffectParameterValue(GetNativeEffect(), nameParameter, value);
		}

		public unsafe void SetParametersDefault()
		{
			MiplNative.SetEffectParametersDefault(GetNativeEffect());
		}

		public unsafe void SetOptionalData(string nameParameter, object optionalData)
		{
			MiplNative.SetEffectOptionalData(GetNativeEffect(), nameParameter, optionalData);
		}

		/// <summary>
		/// Null when nothing was set for the parameter.
		/// </summary>
		public unsafe object GetOptionalData(string nameParameter)
		{
			return MiplNative.GetEffectOptionalData(GetNativeEffect(), nameParameter);
		}

		/// <summary>
		/// An effect of its own with the same id, parameter values and optional data.
		/// </summary>
		internal unsafe MiplEffect Copy()
		{
			return new MiplEffect(new EffectHandle(MiplNative.CopyEffect(GetNativeEffect())), _id);
		}
	}
}
