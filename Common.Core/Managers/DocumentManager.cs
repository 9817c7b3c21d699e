/*
 * Saves and loads an image document by pairing the model's serializer with the archive step of the
 * document's CacheManager. Saving serializes into the cache folder and then zips it, and loading
 * unzips and then deserializes. On success either way, the document name is set from the file name
 * and a save checkpoint is marked.
 */
using System.IO;
using Common.Infrastructure.Enums;
using Common.Core.Interfaces;
using Common.Core.Models;
using Document = Common.Core.Models.Document;

namespace Common.Core.Managers
{
    public class DocumentManager
    {
        private IImageDocument _document;

        public DocumentErrorsEnum LastError { get; private set; }

        public string ErrorInfo { get; private set; }

        public DocumentManager(IImageDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// Serialization must come first because packing reads the files it writes into the cache
        /// folder. Either failure returns false with no rename or checkpoint, and LastError is not
        /// set here.
        /// </summary>
        public bool SaveDocument(string pathToDocument)
        {
            var serializeDocument = new Document.SerializeDocument(_document);
            if (!serializeDocument.SaveDocument()) { return false; }

            if (!_document.CacheManager.SaveDocumentFile(pathToDocument)) { return false; }

            _document.Name = Path.GetFileName(pathToDocument);

            _document.SetSaveCheckPoint();

            return true;
        }

        public bool LoadDocument(string path)
        {
            ErrorInfo = string.Empty;
            // Starting from Unknown means an unzip failure leaves Unknown with empty ErrorInfo,
            // and only deserialization failures copy detailed errors.
            LastError = DocumentErrorsEnum.Unknown;

            if (!_document.CacheManager.LoadDocumentFile(path)) { return false; }

            var deserializeDocument = new Document.DeserializeDocument();
            if (!deserializeDocument.LoadDocument(_document))
            {
                LastError = deserializeDocument.LastError;
                ErrorInfo = deserializeDocument.ErrorInfo;
                return false;
            }

            _document.SetSaveCheckPoint();
            _document.Name = Path.GetFileName(path);
            LastError = DocumentErrorsEnum.NoError;
            return true;
        }
    }
}
