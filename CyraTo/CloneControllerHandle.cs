/*
 * Wraps a native pointer to a CloneAndStampController holder. op_MemberSelection dereferences that
 * pointer to reach the controller, and disposal goes through DestroyHandle or FinalizeHandle
 * depending on the argument.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace CyraTo
{
    /// <summary>
    /// std::shared_ptr<CloneAndStampController> でインスタンスへの参照を持っている
    /// クラスの CLR ハンドルクラス。
    /// </summary>
    public sealed partial class CloneControllerHandle
        :   System.IDisposable
    {
        /// <summary>
        /// Points at the native holder. Its first pointer-sized word is read as the controller
        /// address, so it must be non-null whenever op_MemberSelection runs.
        /// </summary>
        private unsafe global::std.CloneAndStampControllerPtr* pPtr;

        // -----------------------------------------------------------------
        // プロパティ

        /// <summary>
        /// 保持している std::shared_ptr<CloneAndStampController> が指す
        /// インスタンスのポインタを返します。-> 演算子の代替関数です。
        /// </summary>
        public unsafe global::mipl.CloneAndStampController* op_MemberSelection()
        {
            return *(global::mipl.CloneAndStampController**)this.pPtr;
        }

        // -----------------------------------------------------------------
        // パブリック メソッド

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // A true argument, as passed by the public Dispose, selects DestroyHandle. A false
            // argument selects FinalizeHandle.
            if (disposing)
            { 
                DestroyHandle();
            }
            else
            { 
                FinalizeHandle();
            }
        }

        /// <summary>
        /// 本クラスのデストラクタ相当の名前です。本クラスは IDisposable を実装しています。
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
