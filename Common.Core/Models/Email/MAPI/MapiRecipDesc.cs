using System;
using System.Runtime.InteropServices;

namespace Common.Core.Models.Email.MAPI
{
    /// <summary>
    /// Simple MAPI recipient entry, laid out as MAPISendMail reads it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct MapiRecipDesc
    {
        public int Reserved;
        public int RecipientClass;
        public string Name;
        public string Address;
        public int EntryIdSize;
        public IntPtr EntryId;
    }
}
