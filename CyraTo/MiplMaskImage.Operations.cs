/*
 * Mask operations for MiplMaskImage, each passed straight to MiplNative through the handle. The
 * size queries reinterpret the pointer as mask data, while fill, clear, strength and invert act on
 * the MaskImage pointer directly.
 */
namespace CyraTo
{
    public partial class MiplMaskImage
    {
        public virtual unsafe int GetWidth()
        {
            // The MaskImage pointer is reinterpreted as mipl.MaskImageData* with no conversion, because the
            // size functions take that type.
            return MiplNative.GetMaskWidth((global::mipl.MaskImageData*)_maskImage.op_MemberSelection());
        }

        public virtual unsafe int GetHeight()
        {
            return MiplNative.GetMaskHeight((global::mipl.MaskImageData*)_maskImage.op_MemberSelection());
        }

        public virtual unsafe int GetArea()
        {
            // The (int) cast narrows the native count. In an unchecked context a count above
            // int.MaxValue wraps; for example, 50000×50000 = 2,500,000,000 turns negative.
            return (int)MiplNative.GetMaskPixelCount((global::mipl.MaskImageData*)_maskImage.op_MemberSelection());
        }

        public virtual unsafe int GetSizeInMBytes()
        {
            return (int)MiplNative.GetMaskBufferMegabytes((global::mipl.MaskImageData*)_maskImage.op_MemberSelection());
        }

        public unsafe void SetFilled()
        {
            MiplNative.FillMask(_maskImage.op_MemberSelection());
        }

        public unsafe void SetEmpty()
        {
            MiplNative.ClearMask(_maskImage.op_MemberSelection());
        }

        public unsafe void SetFillWith(float value)
        {
            // Passes value through unchanged, and no range is enforced here.
            MiplNative.SetMaskStrength(_maskImage.op_MemberSelection(), value);
        }

        public unsafe void Invert()
        {
            MiplNative.InvertMask(_maskImage.op_MemberSelection());
        }

        public void UnionWithMask(MiplMaskImage mask)
        {
        }

        public unsafe int ZeroPixelsCount()
        {
            // Cast to int like GetArea, so the same wrap applies to counts above int.MaxValue.
            return (int)MiplNative.CountZeroMaskPixels(_maskImage.op_MemberSelection());
        }
    }
}
