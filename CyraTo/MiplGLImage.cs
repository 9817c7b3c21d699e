/*
 * Exposes a native ImageData through the MiplGLImageBase contract so that MiplGLRenderer can build
 * and fill textures. width, height, getData and getDataFormat feed CreateTexture and
 * UpdateTexture, while bytesCount with getData feeds UpdatePixelBufferObject. Every query goes to
 * MiplNative at call time.
 */
using mipl;

namespace CyraTo
{
    /// <summary>
    /// GLTextureを作る為にRAW画像にアクセスする為のラッパー
    /// </summary>
    public partial class MiplGLImage : MiplGLImageBase
    {
        public void FreePixels()
        {
        }

        /// <summary>
        /// Only stores the values and checks nothing, so 0 is accepted. 0 is also what the getters
        /// return before any call.
        /// </summary>
        public void set_requested_size(uint w, uint h)
        {
            this.requested_w = w;
            this.requested_h = h;
        }

        ///
        /// @brief テクスチャソースと出力したい画像のサイズが異なるときに、希望する出力サイズを返す。
        ///				GLRendererの実装に依存するはずなので、外部から上書き可能にしておくこと。
        ///
        public override uint requested_image_width()
        {
            return this.requested_w;
        }

        public override uint requested_image_height()
        {
            return this.requested_h;
        }

        /// 
        /// @brief 画像の横幅を返す
        ///
        public override unsafe uint width()
        {
            // MiplNative returns a signed width, so a negative value would wrap; for example, -1
            // becomes 4294967295.
            return (uint)MiplNative.GetImageWidth(_image_data.op_MemberSelection());
        }

        ///
        /// @brief 画像の縦幅を返す
        ///
        public override unsafe uint height()
        {
            return (uint)MiplNative.GetImageHeight(_image_data.op_MemberSelection());
        }

        ///
        /// @brief 画像の容量(バイト)を返す
        ///
        public override unsafe uint bytesCount()
        {
            return (uint)MiplNative.GetImageBytesCount(_image_data.op_MemberSelection());
        }

        ///
        /// @brief Featuringの事前計算画像の場合にtrueです。
        ///
        public override unsafe bool isMelissaRGB()
        {
            return MiplNative.GetColorProfileKind(_image_data.op_MemberSelection()) == ImageDataColorProfileType.ColorProfile_MelissaRGB;
        }

        ///
        /// @brief 画像のポインタを返す
        ///
        public override unsafe void* getData()
        {
            return (void*)MiplNative.GetImageColorVector(_image_data.op_MemberSelection());
        }

        public override MiplGLTextureFormat getDataFormat()
        {
            // The format is fixed at RGB32F whatever the native data holds, so the getData buffer
            // must be 32-bit float RGB for texture uploads to match.
            return MiplGLTextureFormat.RGB32F;
        }
    }
}
