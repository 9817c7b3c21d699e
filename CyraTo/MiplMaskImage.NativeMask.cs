/*
 * Gives internal callers the native mask object that this image's handle holds.
 */
namespace CyraTo
{
	public partial class MiplMaskImage
	{
		internal unsafe global::mipl.MaskImage* GetNativeMask()
		{
			return _maskImage.op_MemberSelection();
		}
	}
}
