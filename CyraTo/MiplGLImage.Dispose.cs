/*
 * Adds disposal and stored state to MiplGLImage. The public image-data handle backs every size and
 * pixel query. The requested-size fields stay 0 until set_requested_size writes them, and
 * disposing the object releases the handle.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace CyraTo
{
    /// <summary>
    /// mipl::GLImage のための、 CLR用のマーシャリングラッパ
    /// </summary>
    public partial class MiplGLImage
        :   MiplGLImageBase,
            System.IDisposable
    {
        // -----------------------------------------------------------------
        // パブリック フィールド

        public readonly GLImageDataHandle _image_data;

        private uint requested_w;
        private uint requested_h;

        // -----------------------------------------------------------------
        // パブリック メソッド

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
            // Only explicit disposal releases _image_data, and a false argument does nothing here.
            // The release sits in the finally block of an empty try. A null _image_data would
            // throw NullReferenceException at the Dispose call.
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
    }
}
