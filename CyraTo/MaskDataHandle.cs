/*
 * Wraps a native pointer to a mask-data holder used by MiplGLImageMask. op_MemberSelection reads
 * the mipl.MaskImageData address from the holder's first word, and disposal goes through
 * DestroyHandle or FinalizeHandle.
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
    public sealed partial class MaskDataHandle
        :   System.IDisposable
    {
        /// <summary>
        /// Must be non-null whenever op_MemberSelection runs, since it is dereferenced there.
        /// </summary>
        private unsafe global::std.MaskDataPtr* pPtr;

        // -----------------------------------------------------------------
        // プロパティ

        /// <summary>
        /// 保持している参照が指すインスタンスのポインタを返します。-> 演算子の代替関数です。
        /// </summary>
        public unsafe global::mipl.MaskImageData* op_MemberSelection()
        {
            return *(global::mipl.MaskImageData**)this.pPtr;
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
        protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // The public Dispose passes true and reaches DestroyHandle. Only a false argument
            // reaches FinalizeHandle.
            if (disposing)
            { 
                DestroyHandle();
            }
            else
            { 
                FinalizeHandle();
            }
        }
    }
}
