namespace mipl
{
	/// <summary>
	/// Native phase of a bracket merge, reported to the merge callback by its int value.
	/// </summary>
	internal enum HDRMergingPhaseName
	{
		Loading,
		Merging,
		Aligning,
		Deghosting
	}
}
