/*
 * Owns an ImageHandle and reports the native image's load state. The constructor takes the handle
 * and Dispose releases it, so the handle's lifetime ends with this object.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace CyraTo
{
    /// <summary>
    /// mipl::Image のための、 CLR用のマーシャリングラッパ
    /// </summary>
    public partial class MiplImage
        : System.IDisposable,
            IMiplImageData
    {
        private readonly ImageHandle _image;

        public unsafe MiplImageLoadStateEnum GetLoadState()
        {
            // The Image pointer is reinterpreted as mipl.BaseImage* without conversion. The native
            // state is cast numerically onto MiplImageLoadStateEnum, so the two enums must share
            // values.
            return (MiplImageLoadStateEnum) MiplNative.GetImageLoadState((global::mipl.BaseImage*) this._image.op_MemberSelection());
        }

        // -----------------------------------------------------------------
        // コンストラクタ

        /// <summary>
        /// 保持する CLR ハンドルインスタンスを指定して、このクラスのインスタンスを初期化します。
        /// </summary>
        public MiplImage(ImageHandle newPtr)
        {
            // Stored without a null check, so a null handle fails only later, in GetLoadState or
            // Dispose.
            this._image = newPtr;
        }

        /// <summary>
        /// 本クラスのデストラクタ相当の名前です。本クラスは IDisposable を実装しています。
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    ((IDisposable)this._image).Dispose();
                }
            }
        }
    }
}
