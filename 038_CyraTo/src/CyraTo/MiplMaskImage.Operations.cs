namespace CyraTo
{
    public partial class MiplMaskImage
    {
        public virtual unsafe int GetWidth()
        {
            // The MaskImage pointer is reinterpreted as mipl.MaskImageData* with no conversion, because the
            // size functions take that type.
            return Module1.GetMaskWidth((global::mipl.MaskImageData*)_maskImage.op_MemberSelection());
        }

        public virtual unsafe int GetHeight()
        {
            return Module1.GetMaskHeight((global::mipl.MaskImageData*)_maskImage.op_MemberSelection());
        }

        public virtual unsafe int GetArea()
        {
            // In the default unchecked context, this cast wraps values above int.MaxValue to
            // negative numbers.
            return (int)Module1.GetMaskPixelCount((global::mipl.MaskImageData*)_maskImage.op_MemberSelection());
        }

        public virtual unsafe int GetSizeInMBytes()
        {
            return (int)Module1.GetMaskBufferMegabytes((global::mipl.MaskImageData*)_maskImage.op_MemberSelection());
        }

        public unsafe void SetFilled()
        {
            Module1.FillMask(_maskImage.op_MemberSelection());
        }

        public unsafe void SetEmpty()
        {
            Module1.ClearMask(_maskImage.op_MemberSelection());
        }

        public unsafe void SetFillWith(float value)
        {
            // value is forwarded without clamping or validation.
            Module1.SetMaskStrength(_maskImage.op_MemberSelection(), value);
        }

        public unsafe void Invert()
        {
            Module1.InvertMask(_maskImage.op_MemberSelection());
        }

        public void UnionWithMask(MiplMaskImage mask)
        {
        }

        /// <summary>
        /// This cast wraps the native count to a negative number past int.MaxValue.
        /// </summary>
        public unsafe int ZeroPixelsCount()
        {
            return (int)Module1.CountZeroMaskPixels(_maskImage.op_MemberSelection());
        }
    }
}
