namespace CyraTo
{
	public partial class MiplParameter
	{
		internal MiplParameter(ParameterHandle parameter)
		{
			_parameter = parameter;
		}

		public unsafe string GetName()
		{
			return MiplNative.GetParameterName(_parameter.op_MemberSelection());
		}

		/// <summary>
		/// The parameter's default optional data (see OptionalDataEnum), or null when it has none.
		/// </summary>
		public unsafe object GetOptionalData()
		{
			return MiplNative.GetParameterOptionalData(_parameter.op_MemberSelection());
		}
	}
}
