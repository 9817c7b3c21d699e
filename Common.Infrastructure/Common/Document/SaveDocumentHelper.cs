using System.Collections.Generic;
using System.IO;

namespace Common.Infrastructure.Common.Document
{
    /// <summary>
    /// Writes a document's data (compressed image or mask data) to its cache file, creating the
    /// folder when needed and replacing an older file.
    /// </summary>
    public static class SaveDocumentHelper
    {
        public static void WriteFile(string path, List<byte> data)
        {
            string directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            File.WriteAllBytes(path, data == null ? new byte[0] : data.ToArray());
        }
    }
}
