/*
 * Opens the default mail program's compose window with the given files attached, through the
 * Simple MAPI MAPISendMail call. ShareFilesEmail lays the file descriptors out back to back in one
 * unmanaged block. It wraps them and the recipient list in a MapiMessage, and frees the block
 * afterwards. Nothing in this class adds to the recipient collection, so the message goes out with
 * none and the user adds them in the dialog.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Common.Core.Interfaces;

namespace Common.Core.Models.Email.MAPI
{
    /// <summary>
    /// Hands files to the default mail program through Simple MAPI. The program's compose window
    /// opens with the files attached, and the user fills in recipients and sends.
    /// </summary>
    internal class MapiMailSender : IMailSender
    {
        /// <summary>
        /// Simple MAPI flags: LogonUI allows a logon prompt if one is needed, and Dialog shows the
        /// compose window instead of sending at once.
        /// </summary>
        private const int MapiLogonUI = 0x00000001;
        private const int MapiDialog = 0x00000008;

        private readonly RecipientCollection _recipients = new RecipientCollection();

        public void ShareFilesEmail(string[] pathes)
        {
            int sizeOfFile = Marshal.SizeOf(typeof(MapiFileDesc));
            // An empty array allocates no block, so Files stays IntPtr.Zero with FileCount 0.
            IntPtr files = pathes.Length == 0 ? IntPtr.Zero : Marshal.AllocHGlobal(pathes.Length * sizeOfFile);
            try
            {
                // The descriptors form a contiguous array. For example, three files with a struct
                // size s are written at offsets 0, s and 2s.
                long filePointer = (long)files;
                foreach (string path in pathes)
                {
                    // A Position of -1 keeps MAPI from placing the attachment inside the note
                    // text. The displayed name is the file name without its folder.
                    var file = new MapiFileDesc { Position = -1, Path = path, Name = Path.GetFileName(path) };
                    // False, because the memory is freshly allocated and holds no earlier
                    // structure to free.
                    Marshal.StructureToPtr(file, (IntPtr)filePointer, false);
                    filePointer += sizeOfFile;
                }

                // The recipient handle only needs to stay valid during MAPISendMail, which is why
                // the call sits inside this using block.
                using (var recipients = new InteropRecipientCollection(_recipients))
                {
                    var message = new MapiMessage
                    {
                        RecipientCount = _recipients.Count,
                        Recipients = recipients.Handle,
                        FileCount = pathes.Length,
                        Files = files
                    };
                    MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MapiLogonUI | MapiDialog, 0);
                }
            }
            finally
            {
                // DestroyStructure releases the unmanaged string copies that StructureToPtr made
                // for Path and Name. This has to happen before the block itself is freed.
                if (files != IntPtr.Zero)
                {
                    long filePointer = (long)files;
                    for (int i = 0; i < pathes.Length; i++)
                    {
                        Marshal.DestroyStructure((IntPtr)filePointer, typeof(MapiFileDesc));
                        filePointer += sizeOfFile;
                    }
                    Marshal.FreeHGlobal(files);
                }
            }
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr uiParam, MapiMessage message, int flags, int reserved);

        /// <summary>
        /// Declared as a class, so passing it by value to MAPISendMail marshals a pointer to the
        /// structure, as the native call expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int Reserved;
            public string Subject;
            public string NoteText;
            public string MessageType;
            public string DateReceived;
            public string ConversationId;
            public int Flags;
            public IntPtr Originator;
            public int RecipientCount;
            public IntPtr Recipients;
            public int FileCount;
            public IntPtr Files;
        }

        /// <summary>
        /// Field order and types follow the native file descriptor. Marshal.SizeOf of this struct
        /// is the stride used when filling and freeing the block.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiFileDesc
        {
            public int Reserved;
            public int Flags;
            public int Position;
            public string Path;
            public string Name;
            public IntPtr FileType;
        }
    }
}
