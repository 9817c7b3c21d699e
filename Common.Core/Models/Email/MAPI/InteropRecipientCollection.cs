/*
 * Copies a recipient collection into one unmanaged block of consecutive MapiRecipDesc entries and
 * exposes its address through Handle. Dispose releases what each entry's marshaled fields point
 * to, then frees the block.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Core.Models.Email.MAPI
{
    internal struct InteropRecipientCollection : IDisposable
    {
        /// <summary>
        /// Each entry is destroyed before FreeHGlobal, because DestroyStructure releases memory the
        /// fields reference. Zeroing handle and count makes a second Dispose do nothing.
        /// </summary>
        public void Dispose()
        {
            if (this._handle != IntPtr.Zero)
            {
                Type type = typeof(MapiRecipDesc);
                int sizeOfEntry = Marshal.SizeOf(type);
                long disposableHandle = (long)this._handle;
                for (int i = 0; i < this._count; i++)
                {
                    Marshal.DestroyStructure((IntPtr)disposableHandle, type);
                    disposableHandle += (long)sizeOfEntry;
                }
                Marshal.FreeHGlobal(this._handle);
                this._handle = IntPtr.Zero;
                this._count = 0;
            }
        }

        public InteropRecipientCollection(RecipientCollection outer)
        {
            this._count = outer.Count;
            if (this._count == 0)
            {
                this._handle = IntPtr.Zero;
                return;
            }
            int sizeOfEntry = Marshal.SizeOf(typeof(MapiRecipDesc));
            // With 3 recipients and entry size S, this allocates 3S bytes, and the entries are
            // written at offsets 0, S and 2S.
            this._handle = Marshal.AllocHGlobal(this._count * sizeOfEntry);
            long disposableHandle = (long)this._handle;
            foreach (Recipient recipient in outer)
            {
                // The value false is passed because the new block holds no earlier structure to
                // release. The code relies on the enumeration yielding exactly Count recipients.
                Marshal.StructureToPtr(recipient.GetInteropRepresentation(), (IntPtr)disposableHandle, false);
                disposableHandle += (long)sizeOfEntry;
            }
        }

        public IntPtr Handle
        {
            get
            {
                return this._handle;
            }
        }

        private IntPtr _handle;

        private int _count;
    }
}
