/*
 * Owns a MaskImageHandle for a native mask. The mask operations of this class read the handle for
 * every query and edit, and Dispose releases it.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace CyraTo
{
    /// <summary>
    /// mipl::MaskImage のための、 CLR用のマーシャリングラッパ
    /// </summary>
    public partial class MiplMaskImage
        :   System.IDisposable,
            global::CyraTo.IMiplImageData
    {
        /// <summary>
        /// Read by every mask operation. It is readonly, so it stays the constructor's handle for
        /// the object's whole lifetime.
        /// </summary>
        private readonly global::CyraTo.MaskImageHandle _maskImage;

        // -----------------------------------------------------------------
        // コンストラクタ

        /// <summary>
        /// 保持する CLR ハンドルインスタンスを指定して、このクラスのインスタンスを初期化します。
        /// </summary>
        public MiplMaskImage(global::CyraTo.MaskImageHandle newPtr)
        {
            // Not null-checked, so a null handle fails on the first operation or at Dispose.
            this._maskImage = newPtr;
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
            // Only true releases the handle; false leaves it alone.
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    ((IDisposable)this._maskImage).Dispose();
                }
            }
        }
    }
}
