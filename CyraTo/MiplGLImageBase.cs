/*
 * An abstract contract that MiplGLRenderer reads to create and update GL textures. It covers size,
 * byte count, pixel pointer and format, plus a requested output size and a precomputed-image flag.
 */
using System.Runtime.InteropServices;

namespace CyraTo
{
    /// <summary>
    /// GLテクスチャに対応したRAW画像インターフェイス
    /// </summary>
    public abstract class MiplGLImageBase
    {
        ///
        /// @brief テクスチャソースと出力したい画像のサイズが異なるときに、希望する出力サイズを返す。
        ///				GLRendererの実装に依存するはずなので、外部から上書き可能にしておくこと。
        ///
        public abstract uint requested_image_width();

        /// <summary>
        /// The height counterpart of requested_image_width.
        /// </summary>
        public abstract uint requested_image_height();

        /// 
        /// @brief 画像の横幅を返す
        ///
        public abstract uint width();

        ///
        /// @brief 画像の縦幅を返す
        ///
        public abstract uint height();

        ///
        /// @brief 画像の容量(バイト)を返す
        ///
        public abstract uint bytesCount();

        ///
        /// @brief Featuringの事前計算画像の場合にtrueです。
        ///
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool isMelissaRGB();

        ///
        /// @brief 画像のポインタを返す
        ///
        public abstract unsafe void* getData();


        /// <summary>
        /// MiplGLRenderer casts this value straight to mipl.TextureFormat, so its numeric values
        /// must match that native enum.
        /// </summary>
        public abstract MiplGLTextureFormat getDataFormat();
    }
}
