/*
 * Wraps a native pointer to a holder of mipl.Image, and is the handle that MiplImage owns.
 * op_MemberSelection reads the Image address out of the holder, and GetNativePointer returns the
 * holder address unchanged. Disposal goes through DestroyHandle or FinalizeHandle.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace CyraTo
{
    /// <summary>
    /// std::shared_ptr<mipl::Image> でインスタンスへの参照を持っている
    /// クラスの CLR ハンドルクラス。
    /// </summary>
    public sealed partial class ImageHandle
        :   System.IDisposable
    {
        /// <summary>
        /// op_MemberSelection reads this as a pointer to a pointer, so it must be non-null there.
        /// </summary>
        private unsafe global::std.ImagePtr* pPtr;

        // -----------------------------------------------------------------
        // プロパティ

        /// <summary>
        /// 保持している std::shared_ptr<mipl::Image> が指す
        /// インスタンスのポインタを返します。-> 演算子の代替関数です。
        /// </summary>
        public unsafe global::mipl.Image* op_MemberSelection()
        {
            return *(global::mipl.Image**)this.pPtr;
        }

        /// <summary>
        /// 保持している std::shared_ptr<mipl::Image>
        /// のポインタを返します。
        /// </summary>
        public unsafe global::std.ImagePtr* GetNativePointer()
        {
            // The same address stays stored here, so whatever uses it shares the holder that this
            // handle later disposes.
            return this.pPtr;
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
            // Selects DestroyHandle for explicit disposal and FinalizeHandle otherwise.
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
