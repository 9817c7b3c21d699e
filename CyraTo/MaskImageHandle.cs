/*
 * Wraps a native pointer to a holder of mipl.MaskImage and is owned by MiplMaskImage.
 * GetNativePointer gives the holder address as it is, and op_MemberSelection reads the MaskImage
 * address from it. Disposal goes through DestroyHandle or FinalizeHandle.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace CyraTo
{
    /// <summary>
    /// std::shared_ptr<MaskImage> でインスタンスへの参照を持っている
    /// クラスの CLR ハンドルクラス。
    /// </summary>
    public sealed partial class MaskImageHandle
        :   System.IDisposable
    {
        /// <summary>
        /// op_MemberSelection dereferences this, so it must be non-null before any mask operation
        /// that goes through MiplMaskImage.
        /// </summary>
        private unsafe global::std.MaskImagePtr* pPtr;

        // -----------------------------------------------------------------
        // プロパティ

        /// <summary>
        /// 保持している std::shared_ptr<MaskImage>
        /// のポインタを返します。
        /// </summary>
        public unsafe global::std.MaskImagePtr* GetNativePointer()
        {
            // The address is returned without copying the holder, so it is the same holder that
            // this handle disposes.
            return this.pPtr;
        }

        /// <summary>
        /// 保持している std::shared_ptr<MaskImage> が指す
        /// インスタンスのポインタを返します。-> 演算子の代替関数です。
        /// </summary>
        public unsafe global::mipl.MaskImage* op_MemberSelection()
        {
            return *(global::mipl.MaskImage**)this.pPtr;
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
            // True selects DestroyHandle, and false selects FinalizeHandle.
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
