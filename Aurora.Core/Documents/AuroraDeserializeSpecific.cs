/*
 * Reads the Aurora-specific parts of a saved document's property list back into an image document.
 * LoadInitial takes the bracket paths stored under kMPBracketsPaths and resolves each one through
 * the document's cache manager. It sorts them by exposure with HdrWrapper and checks them against
 * the raw-file permission. It then passes them to the document for loading, together with HDR
 * settings rebuilt from the same node. The pairs of original path and cached file name that it
 * stores in BracketsPaths are what UpdateCache later passes back to the cache manager. Filter
 * identifiers are read with HDR_2006 folded into HDR, the reverse of the mapping used when saving.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Core.Storages;
using Common.Core.Models.Image;
using Common.Core.MiplModels;

using CyraTo;

using PListNet.Nodes;

using Prism.Events;

namespace Aurora.Core.Documents
{
    using Filters = Common.Infrastructure.Enums.Filters;

    internal class AuroraDeserializeSpecific : IDeserializeSpecific
    {
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Holds the extension of the raw file that failed validation; LoadInitial resets it to
        /// empty at the start of each load.
        /// </summary>
        public string ErrorInfo{get; private set;}

        public AuroraDeserializeSpecific()
        {
            _eventAggregator = Common.Infrastructure.Logics.EventContainer.EventInstance.EventAggregator;
        }
        
        public MiplImage LoadImage(string fileName)
        {   
            var imageLoader = new ImageLoader(fileName,true);
            imageLoader.LoadImage();
            return imageLoader.Image;
        }

        public DocumentErrorsEnum LoadInitial(DictionaryNode node, IImageDocument document)
        {
            ErrorInfo = string.Empty;
            var auroraDocument = document as AuroraImageDocument;
            
            // A missing bracket array means there is nothing to load, and NoFiles is returned
            // before anything on the document is changed.
            var bracketsArray = PListParseHelper.GetArrayNode(node,"kMPBracketsPaths");
            if (bracketsArray is null)            
                return DocumentErrorsEnum.NoFiles;

            var brackets = PListParseHelper.GetListStringNode(bracketsArray);                

            var filesForLoad = new List<string>();
            var newPaths = new List<KeyValuePair<string,string>>();
            foreach(var file in brackets)
            {
                // Each stored path is replaced by the file the cache manager returns, and newPaths
                // pairs the stored path with that cached file's bare name.
                var tmpFile = document.CacheManager.GetFileFromCache(file);
                filesForLoad.Add(tmpFile);
                newPaths.Add(new KeyValuePair<string,string>(file,Path.GetFileName(tmpFile)));
            }
            
            // Sorting uses the cached list before validation runs; the sorted pairs are used only
            // if validation passes.
            var pairs = HdrWrapper.SortPathsByEV(filesForLoad);

            ((AuroraImageDocument)document).ImagePathsToLoad = filesForLoad.ToArray();
            ((AuroraImageDocument)document).BracketsPaths = newPaths;
            
            // ImagePathsToLoad and BracketsPaths are already set by this point, so they stay
            // assigned even when validation fails. An empty list gives NoFiles, and a raw file
            // without the raw permission gives Raw.
            var validationError = ValidateFiles(filesForLoad);
            if (validationError != DocumentErrorsEnum.Success)
                return validationError;

            // HDR settings are built from the same root node; a false result from the document's
            // loader is reported as NoFiles.
            if (auroraDocument.LoadImageFromDocument(pairs, CreateMiplSettings(node)))
            {
                SetFirstLayerName(node,document);
                // validationError is Success on this path.
                return validationError;
            }
            return DocumentErrorsEnum.NoFiles;
        }
        
        public void UpdateCache(IImageDocument document)
        {            
            // Uses the BracketsPaths pairs filled in by LoadInitial.
            document.CacheManager.UpdateCacheAfterLoad(((AuroraImageDocument)document).BracketsPaths);
        }

        public Filters DeserializeFilterIdentifier(string filterIdentifier)
        {
            var filter = FilterNamesCollection.ToFilterNamesEnum(filterIdentifier);
            // An identifier that maps to HDR_2006 is read as HDR, so a save and load through
            // AuroraSerializeSpecific, which writes HDR as HDR_2006, gives back the same filter.
            if (filter == Filters.HDR_2006)
                return Filters.HDR;
            return filter;
        }
            
        private void SetFirstLayerName(DictionaryNode node,IImageDocument document)
        {
            // Takes the entry at index 1, the second layer, and names it after the file-name part
            // of MPOriginalImagePath.
            var newLayerResource = document.LayersManager.Layers.ToList()[1];
            if (newLayerResource is null) return;
            
            var resource = PListParseHelper.GetValueStringNode(node,"MPOriginalImagePath");
            
            document.LayersManager.SetLayerName(newLayerResource.ID, Path.GetFileName(resource));
        }

        private HDRSettingWrapper CreateMiplSettings(DictionaryNode node)
        {
            var hdrSettings = new HDRSettingWrapper();
            // Without the kMPAurDocumentHDRSettingsKey dictionary, the wrapper is returned as its
            // constructor left it.
            var bracketsNode = PListParseHelper.GetDictionaryNode(node,"kMPAurDocumentHDRSettingsKey");

            if (bracketsNode is null) return hdrSettings;

            hdrSettings.Alignment = PListParseHelper.GetValueBooleanNode(bracketsNode,"_alignment");
            hdrSettings.Cancel = false;
            hdrSettings.ChromaticAberrations = PListParseHelper.GetValueBooleanNode(bracketsNode,"_chromaticAbberationReduction");
            hdrSettings.Deghost = PListParseHelper.GetValueBooleanNode(bracketsNode,"_ghostReduction");
            // Stored integers are read as long and narrowed to int.
            hdrSettings.DeghostAmount = (int)PListParseHelper.GetValueLongNode(bracketsNode,"_ghostAmount");
            hdrSettings.DeghostReferenceImageIndex = (int)PListParseHelper.GetValueLongNode(bracketsNode,"_ghostRefImageIdx");
            hdrSettings.Denoise = PListParseHelper.GetValueBooleanNode(bracketsNode,"_colorDenoise");
            hdrSettings.SingleImageHDR = PListParseHelper.GetValueBooleanNode(bracketsNode,"_singleImageToneMapping");
            return hdrSettings;
        }    

        private DocumentErrorsEnum ValidateFiles(List<string> files)
        {
            // The loop stops at the first raw file, so ErrorInfo names only that one.
            if (files.Count == 0) return DocumentErrorsEnum.NoFiles;
            foreach(var item in files)
            {              
                if (!ValidateRaw(item))
                    return DocumentErrorsEnum.Raw;
            }
            return DocumentErrorsEnum.Success;
        }
        
        private bool ValidateRaw(string pathToFile)
        {
            var fileExtension = Path.GetExtension(pathToFile);
            // Raw extensions are rejected only while the RawFeature permission is off. The check
            // compares the lowercased extension, but ErrorInfo keeps the original casing.
            if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.RawFeature))
                if (ImageFileTypes.IsRawExtension(fileExtension?.ToLower()))
                {
                    ErrorInfo = fileExtension;
                    return false;
                }
            return true;
        }
    }
}
