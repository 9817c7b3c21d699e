namespace CyraTo
{
    /// <summary>
    /// GLで使うテクスチャのファイルRenderer
    /// ポインタが大量に出てくるので安易に使うと危険
    /// </summary>
    public partial class MiplGLRenderer
    {
        /// <summary>
        /// 各種テクスチャの廃棄
        /// </summary>
        public static void TearDown()
        {
            // Static and takes no ID. It acts on state held by MiplNative rather than on one texture.
            MiplNative.ResetThreadState();
        }

        /// <summary>
        /// GLのテクスチャの生成
        /// </summary>
        /// <param name="gl_image">生成テクスチャの参照</param>
        /// <param name="min_filter">縮小フィルタ</param>
        /// <param name="mag_filter">拡大フィルタ</param>
        /// <returns>生成したテクスチャのID</returns>
        public static unsafe uint CreateTexture(MiplGLImageBase gl_image, MiplGLTextureFilter min_filter, MiplGLTextureFilter mag_filter)
        {
            // getData hands out a raw pointer into gl_image's buffer, so gl_image must stay
            // undisposed until the native call returns.
            uint width = gl_image.width();
            global::mipl.TextureFormat fmt;
            void* pixels;
            uint height = gl_image.height();
            pixels = gl_image.getData();
            // This is a plain numeric cast, so MiplGLTextureFormat and mipl.TextureFormat must
            // keep identical underlying values.
            fmt = (global::mipl.TextureFormat) gl_image.getDataFormat();
            // The filter enums are cast the same way and must also keep matching values.
            return MiplNative.CreateTexture(width, height, pixels, fmt, (global::mipl.TextureFilter) min_filter, (global::mipl.TextureFilter) mag_filter);
        }

        /// <summary>
        /// ダイナミックテクスチャの生成
        /// </summary>
        /// <param name="w">テクスチャの横幅</param>
        /// <param name="h">テクスチャの縦幅</param>
        /// <param name="fmt">データフォーマット</param>
        /// <param name="min_filter">縮小フィルタ</param>
        /// <param name="mag_filter">拡大フィルタ</param>
        /// <returns>生成したテクスチャのID</returns>
        public static unsafe uint CreateDynamicTexture(uint w, uint h, MiplGLTextureFormat fmt, MiplGLTextureFilter min_filter, MiplGLTextureFilter mag_filter)
        {
            // Passing null supplies no pixel data at creation. The texture's contents are meant to
            // be written later by the update methods.
            return MiplNative.CreateTexture(w, h, null, (global::mipl.TextureFormat) fmt, (global::mipl.TextureFilter) min_filter, (global::mipl.TextureFilter) mag_filter);
        }

        /// <summary>
        /// ダイナミックテクスチャの更新
        /// </summary>
        /// <param name="tex_id">更新したいテクスチャのID</param>
        /// <param name="w">テクスチャの横幅</param>
        /// <param name="h">テクスチャの縦幅</param>
        /// <param name="pbo_id">更新元のPBOのID</param>
        public static void UpdateTexture(uint tex_id, uint w, uint h, uint pbo_id)
        {
            MiplNative.UpdateTextureFromPixelBuffer(tex_id, w, h, pbo_id);
        }

        /// <summary>
        /// ダイナミックテクスチャの更新
        /// </summary>
        /// <param name="tex_id">更新したいテクスチャのID</param>
        /// <param name="gl_image">更新元の画像</param>
        /// <param name="ox">更新開始位置X座標</param>
        /// <param name="oy">更新開始位置Y座標</param>
        public static unsafe void UpdateTexture(uint tex_id, MiplGLImageBase gl_image, uint ox, uint oy)
        {
            // The image is written with its top-left corner at (ox, oy) at its full size. For
            // example, 256x256 at (100, 50) reaches x 356 and y 306.
            uint width = gl_image.width();
            global::mipl.TextureFormat fmt;
            void* pixels;
            uint height = gl_image.height();
            pixels = gl_image.getData();
            fmt = (global::mipl.TextureFormat) gl_image.getDataFormat();
            MiplNative.SetTextureImage(tex_id, fmt, ox, oy, width, height, pixels);
        }

        /// <summary>
        /// テクスチャのフィルタ設定を変更
        /// </summary>
        /// <param name="tex_id">変更したいテクスチャのID</param>
        /// <param name="min_filter">縮小フィルタ</param>
        /// <param name="mag_filter">拡大フィルタ</param>
        public static void SetTextureFilter(uint tex_id, MiplGLTextureFilter min_filter, MiplGLTextureFilter mag_filter)
        {
            // Filters pass through as raw enum values with no range check.
            MiplNative.SetTextureFilter(tex_id, (global::mipl.TextureFilter) min_filter, (global::mipl.TextureFilter) mag_filter);
        }

        /// <summary>
        /// PBOの生成
        /// </summary>
        /// <param name="type">PBOの種類</param>
        /// <param name="bytes_count">PBOの長さ</param>
        /// <returns>PBOのID</returns>
        public static uint CreatePixelBufferObject(MiplGLPixelBufferObjectType type, ulong bytes_count)
        {
            // bytes_count should be at least the bytesCount() of the images later uploaded,
            // because UpdatePixelBufferObject sends exactly that many bytes.
            return MiplNative.CreatePixelBuffer((global::mipl.PixelBufferObjectType) type, bytes_count);
        }

        /// <summary>
        /// PBOの更新
        /// </summary>
        /// <param name="pbo_id">PBOのID</param>
        /// <param name="gl_image">更新元の画像</param>
        public static unsafe void UpdatePixelBufferObject(uint pbo_id, MiplGLImage gl_image)
        {
            // bytesCount() returns uint and widens to ulong here, so one upload carries at most
            // uint.MaxValue bytes.
            ulong byteCount;
            void* pixels = gl_image.getData();
            byteCount = gl_image.bytesCount();
            MiplNative.UploadPixelData(pbo_id, pixels, byteCount);
        }

        /// <summary>
        /// PBOの削除
        /// </summary>
        /// <param name="pbo_id">PBOのID</param>
        public static void DeletePixelBufferObject(uint pbo_id)
        {
            MiplNative.DeletePixelBuffer(pbo_id);
        }
    }
}
