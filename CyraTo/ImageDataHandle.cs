/*
 * Wraps a native pointer to a holder of mipl.ImageData. GetNativePointer hands out the holder
 * address itself, while op_MemberSelection reads the instance address from it. Disposal goes
 * through DestroyHandle or FinalizeHandle.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace CyraTo
{
    /// <summary>
    /// std::shared_ptr<ImageData> でインスタンスへの参照を持っている
    /// クラスの CLR ハンドルクラス。
    /// </summary>
    public sealed partial class ImageDataHandle
        :   System.IDisposable
    {
        /// <summary>
        /// Must be non-null before either accessor is used, because op_MemberSelection dereferences
        /// it.
        /// </summary>
        private unsafe global::std.ImageDataPtr* pPtr;

        // -----------------------------------------------------------------
        // プロパティ

        /// <summary>
        /// 保持している std::shared_ptr<ImageData>
        /// のポインタを返します。
        /// </summary>
        public unsafe global::std.ImageDataPtr* GetNativePointer()
        {
            // No copy is made, so native code given this address sees the same holder that this
            // handle disposes.
            return this.pPtr;
        }

        // -----------------------------------------------------------------
        // パブリック メソッド

        /// <summary>
        /// 保持している std::shared_ptr<ImageData> が指す
        /// インスタンスのポインタを返します。-> 演算子の代替関数です。
        /// </summary>
        public unsafe global::mipl.ImageData* op_MemberSelection()
        {
            return *(global::mipl.ImageData**)this.pPtr;
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // True, as the public Dispose passes, selects DestroyHandle. False selects
            // FinalizeHandle.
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
