/*
 * Writes the document's main property list. It first saves one history step file named by a fresh
 * GUID. It then builds an XML plist of bundle metadata from DocumentInfo, a history dictionary
 * pointing at that single step and listing cached resources, and document-specific entries.
 * Finally it writes this over the main document file. SaveDocument is the entry point and reports
 * success as a bool; the other methods only build nodes.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using PListNet.Nodes;
using System;
using System.IO;

namespace Common.Core.Models.Document
{
    /// <summary>
    /// Serialization strategy on Document
    /// </summary>
    internal class SerializeDocument
    {
        private IImageDocument _document;

        internal SerializeDocument(IImageDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// Save the layers of the document in the specified path.
        /// </summary>
        internal bool SaveDocument()
        {
            // Any exception from cache cleanup, serialization or file writing is caught and turned
            // into a false return.
            try
            {
                // Clean the cache folder of all unused cache files.
                _document.CacheManager.CleanCacheBeforeSave();

                DictionaryNode probertyList = Serialize();

                string pathMainFileDocument = _document.CacheManager.MainFileDocumentPath;
                if (File.Exists(pathMainFileDocument))
                {
                    // Deleting first matters because FileMode.OpenOrCreate does not truncate;
                    // writing a shorter plist into an existing longer file would leave old bytes
                    // at its end.
                    File.Delete(pathMainFileDocument);
                }

                using (FileStream fs = File.Open(_document.CacheManager.MainFileDocumentPath, System.IO.FileMode.OpenOrCreate))
                {
                    PListNet.PList.Save(probertyList, fs, PListNet.PListFormat.Xml);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private DictionaryNode Serialize()
        {
            IDocumentInfo documentInfo = _document.DocumentInfo;

            // The same GUID names the history step file and is stored as the step's uuid inside
            // MPHistoryDict, linking the two.
            string guidHistoryStep = Guid.NewGuid().ToString();
            // The step file is written before the main plist is built.
            SerializeHistoryStep(guidHistoryStep);
            DictionaryNode probertyList = new DictionaryNode
            {
                    { "CFBundleIdentifier", new StringNode(documentInfo.CFBundleIdentifier)},
                    { "CFBundleInfoDictionaryVersion", new StringNode(documentInfo.CFBundleInfoDictionaryVersion)},
                    { "CFBundleName", new StringNode(documentInfo.CFBundleName)},
                    { "CFBundlePackageType", new StringNode(documentInfo.CFBundlePackageType)},
                    { "CFBundleShortVersionString", new StringNode(documentInfo.CFBundleShortVersionString)},
                    { "CFBundleVersion", new StringNode(documentInfo.CFBundleVersion)},
                    { "MPHistoryDict", GetHistoryDict(guidHistoryStep)},
                    { "MPMainBundleIdentifier", new StringNode(documentInfo.MPMainBundleIdentifier)},
                    { "MPSaveHistoryToDocument", new BooleanNode(false)}, //if tru - we save all layers textures to document, we do not support right now.
                    { "MPdeleteOrigResources", new BooleanNode(false)}
            };

            // Document-specific data is added after the standard keys, into the same root
            // dictionary.
            SerializeSpecifice(probertyList);
            return probertyList;
        }

        private void SerializeSpecifice(DictionaryNode node)
        {
            _document.SerializeSpecific.AdditionData(node);
        }

        private void SerializeHistoryStep(string guidHistoryStep)
        {
            SerializeHistoryStep serializerHistoryStep = new SerializeHistoryStep(_document);
            serializerHistoryStep.SaveHistoryState(_document.CacheManager.GetNameHistoryStepFile(guidHistoryStep));
        }

        private DictionaryNode GetHistoryDict(string guidHistoryStep)
        {
            // currentLevelOfHistory 0 selects the single entry that SerializeHistorySteps places
            // in historyDicts.
            return new DictionaryNode
            {
                    { "cachedTexturesDict",SerializeCachedResourcesCollection()},
                    { "currentLevelOfHistory", new IntegerNode(0)},
                    { "historyDicts", SerializeHistorySteps(guidHistoryStep)}
            };
        }

        private DictionaryNode SerializeCachedResourcesCollection()
        {
            DictionaryNode dictionaryNode = new DictionaryNode();

            foreach (CacheInfo cacheInfo in _document.CacheManager.CachedCollectionList)
            {
                // Each cached resource is keyed by FileName, or by CacheFileName when FileName is
                // null or empty, and its Name is the value.
                string fileName = string.IsNullOrEmpty(cacheInfo.FileName) ? cacheInfo.CacheFileName : cacheInfo.FileName;
                dictionaryNode.Add(fileName, new StringNode(cacheInfo.Name));
            }

            return dictionaryNode;
        }

        private ArrayNode SerializeHistorySteps(string guidHistoryStep)
        {
            // The history array always holds exactly this one step, tagged with a fixed action
            // name.
            var step = new DictionaryNode
            {
                { "actionName", new StringNode("--FORCE SAVE--")},
                { "uuid", new StringNode(guidHistoryStep)}
            };

            var arrayNode = new ArrayNode();
            arrayNode.Add(step);
            return arrayNode;
        }
    }
}
