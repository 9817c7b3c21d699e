namespace CyraTo
{
	/// <summary>
	/// Reports the phase of a bracket merge (the int value of mipl::HDRMergingPhaseName).
	/// </summary>
	public delegate void ConnectHDRMergingDelegate(int phase);

	/// <summary>
	/// Reports the progress of an inpainting run.
	/// </summary>
	public delegate void ImageInpaintProgressDelegate(double progress);
}
