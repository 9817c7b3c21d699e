/*
 * Exposes a native mask through MiplGLImageBase as a single-channel float texture source. Size,
 * byte count and the float buffer come from MiplNative through the mask-data handle. The requested
 * size equals the actual size, and disposal releases the handle.
 */
using System;
using System.Runtime.ExceptionServices;
using mipl;

namespace CyraTo
{
    ///
    /// @brief GLTextureを作る為にMaskにアクセスする為のラッパー
    ///
    public partial class MiplGLImageMask : MiplGLImageBase, System.IDisposable
    {
        /// <summary>
        /// Every query goes through this handle, so it must be non-null. Disposing this object
        /// disposes the handle.
        /// </summary>
        public readonly MaskDataHandle _image_data;

        ///
        /// @brief テクスチャソースと出力したい画像のサイズが異なるときに、希望する出力サイズを返す。
        ///				GLRendererの実装に依存するはずなので、外部から上書き可能にしておくこと。
        ///
        public override uint requested_image_width()
        {
            // Returns the native width itself, so the requested and actual sizes always match.
            // Each call re-queries MiplNative.
            return width();
        }

        public override uint requested_image_height()
        {
            return height();
        }

        ///
        /// @brief Featuringの事前計算画像の場合にtrueです。
        ///
        public override bool isMelissaRGB()
        {
            // Always true for masks, whatever the mask contains.
            return true;
        }

        public override unsafe uint width()
        {
            return (uint)MiplNative.GetMaskWidth(_image_data.op_MemberSelection());
        }

        public override unsafe uint height()
        {
            return (uint)MiplNative.GetMaskHeight(_image_data.op_MemberSelection());
        }

        public override unsafe uint bytesCount()
        {
            return (uint)MiplNative.GetMaskBufferBytes(_image_data.op_MemberSelection());
        }

        public override unsafe void* getData()
        {
            return (void*)MiplNative.GetFloatBuffer(_image_data.op_MemberSelection());
        }

        public override MiplGLTextureFormat getDataFormat()
        {
            // R32F pairs with GetFloatBuffer as one 32-bit float per pixel, so a 100×50 mask
            // uploads 5000 floats.
            return MiplGLTextureFormat.R32F;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Only explicit disposal releases the handle; a false argument releases nothing.
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    ((IDisposable)this._image_data).Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
