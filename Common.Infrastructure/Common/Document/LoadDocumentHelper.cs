using System.Collections.Generic;
using System.IO;

namespace Common.Infrastructure.Common.Document
{
    /// <summary>
    /// Reads a document's cached data file (compressed image or mask data) back as bytes.
    /// </summary>
    public static class LoadDocumentHelper
    {
        /// <summary>
        /// Null when the file does not exist.
        /// </summary>
        public static List<byte> ReadFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }

            return new List<byte>(File.ReadAllBytes(path));
        }
    }
}
