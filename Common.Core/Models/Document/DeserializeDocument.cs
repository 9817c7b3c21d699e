using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using PListNet;
using PListNet.Nodes;
using System;
using System.Collections.Generic;
using System.IO;

namespace Common.Core.Models.Document
{
    /// <summary>
    /// Deserialization strategy on Document: the reverse of SerializeDocument, reading the main
    /// file of a document already unpacked into the cache folder.
    /// </summary>
    internal class DeserializeDocument
    {
        public DocumentErrorsEnum LastError { get; private set; }

        public string ErrorInfo { get; private set; }

        /// <summary>
        /// Registers the cached resources, lets the edition load its images, then applies the
        /// saved history step to the layers. Stops at the first error, which is left in LastError
        /// and ErrorInfo.
        /// </summary>
        internal bool LoadDocument(IImageDocument document)
        {
            ErrorInfo = string.Empty;
            LastError = DocumentErrorsEnum.ParsingError;

            DictionaryNode rootNode = GetRootNode(document.CacheManager.MainFileDocumentPath);
            if (rootNode == null)
            {
                return false;
            }

            DictionaryNode historyDict = PListParseHelper.GetDictionaryNode(rootNode, "MPHistoryDict");
            LoadCachedResources(PListParseHelper.GetDictionaryNode(historyDict, "cachedTexturesDict"), document);

            LastError = document.DeserializeSpecific.LoadInitial(rootNode, document);
            if (LastError != DocumentErrorsEnum.Success)
            {
                ErrorInfo = document.DeserializeSpecific.ErrorInfo;
                return false;
            }

            string guidHistoryStep = GetHistoryStepUuid(historyDict);
            if (string.IsNullOrEmpty(guidHistoryStep))
            {
                LastError = DocumentErrorsEnum.GetHistoryStepError;
                return false;
            }

            DeserializeHistoryStep deserializeHistoryStep = new DeserializeHistoryStep(document);
            LastError = deserializeHistoryStep.SetHistoryStep(document.CacheManager.GetNameHistoryStepFile(guidHistoryStep));
            if (LastError != DocumentErrorsEnum.None)
            {
                ErrorInfo = deserializeHistoryStep.ErrorInfo;
                return false;
            }

            document.DeserializeSpecific.UpdateCache(document);
            return true;
        }

        private DictionaryNode GetRootNode(string pathMainFileDocument)
        {
            try
            {
                using (FileStream fs = File.Open(pathMainFileDocument, FileMode.Open, FileAccess.Read))
                {
                    return PList.Load(fs) as DictionaryNode;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Each entry maps the resource's file name to its cache name, as SerializeDocument wrote
        /// it.
        /// </summary>
        private void LoadCachedResources(DictionaryNode cachedTexturesDict, IImageDocument document)
        {
            if (cachedTexturesDict == null)
            {
                return;
            }

            foreach (KeyValuePair<string, PNode> resource in cachedTexturesDict)
            {
                document.CacheManager.AddLoadingCacheName(resource.Key, (resource.Value as StringNode)?.Value);
            }
        }

        /// <summary>
        /// The uuid of the step at currentLevelOfHistory, or null when there is none.
        /// </summary>
        private string GetHistoryStepUuid(DictionaryNode historyDict)
        {
            ArrayNode historyDicts = PListParseHelper.GetArrayNode(historyDict, "historyDicts");
            long currentLevel = PListParseHelper.GetValueLongNode(historyDict, "currentLevelOfHistory");
            if (historyDicts == null || currentLevel < 0 || currentLevel >= historyDicts.Count)
            {
                return null;
            }

            return PListParseHelper.GetValueStringNode(historyDicts[(int)currentLevel] as DictionaryNode, "uuid");
        }
    }
}
