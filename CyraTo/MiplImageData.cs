/*
 * Owns an ImageDataHandle and answers size queries on the native ImageData, using the same
 * MiplNative size calls that back MiplGLImage. Disposing this object disposes the handle passed to
 * the constructor, so any other holder of that handle would see it disposed.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace CyraTo
{
    /// <summary>
    /// mipl::ImageData のための、 CLR用のマーシャリングラッパ
    /// </summary>
    public partial class MiplImageData
        :   System.IDisposable,
            global::CyraTo.IMiplImageData
    {
        private readonly global::CyraTo.ImageDataHandle _imageData;

        // -----------------------------------------------------------------
        // コンストラクタ

        /// <summary>
        /// 保持する CLR ハンドルインスタンスを指定して、このクラスのインスタンスを初期化します。
        /// </summary>
        public MiplImageData(global::CyraTo.ImageDataHandle newPtr)
        {
            // There is no null check here. A null handle surfaces as NullReferenceException on the
            // first size query or on Dispose.
            this._imageData = newPtr;
        }

        // -----------------------------------------------------------------
        // パブリック メソッド

        public virtual unsafe int GetWidth()
        {
            // Virtual so that subclasses can answer differently. Each call goes to MiplNative, so
            // results are never cached here.
            return MiplNative.GetImageWidth(this._imageData.op_MemberSelection());
        }

        public virtual unsafe int GetHeight()
        {
            return MiplNative.GetImageHeight(this._imageData.op_MemberSelection());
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
            // Releases the handle only on explicit disposal; with false, nothing is freed here.
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    ((IDisposable)this._imageData).Dispose();
                }
            }
        }
    }
}
