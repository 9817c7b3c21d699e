/*
 * Plain set of HDR merge options: processing toggles plus a deghost reference image index and
 * amount.
 */
namespace CyraTo
{
	public class HDRSettingWrapper
	{
		public bool Cancel;

		public bool Alignment;

		public bool Deghost;

		public bool ChromaticAberrations;

		public bool SingleImageHDR;

		public bool Denoise;

		public int DeghostReferenceImageIndex;

		public int DeghostAmount;

		public bool fullOpen;
	}
}
