/*
 * Process-wide singleton that owns the current AuroraImageDocument and drives creating, opening
 * and saving it from the UI. On first access it loads embedded filter and workspace resources and
 * creates the HDR wrapper and an empty document. Creating and opening both clean the previous
 * document, build a new one, show progress and run the load on a worker task. On success they
 * publish NewDocumentCreated and navigate to the workspace. Path checks and image sizes go through
 * the HDR wrapper, while path lists are read from and edited on the current document.
 */
using Aurora.UpgradeDialog;
using Common.Core.Containers;
using Common.Core.Controllers;
using Common.Core.Events.DocumentEvents;
using Common.Core.MiplModels;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using static Common.Infrastructure.Logics.EventContainer;
using Common.Localizer.Helpers;
using CyraTo;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace Aurora.Core.Documents
{
    public class AuroraImageDocumentContainer
    {
        /// <summary>
        /// Built lazily by Instance, with double-checked locking on syncRoot.
        /// </summary>
        private static AuroraImageDocumentContainer _instance = null;
        public AuroraImageDocument CurrentImageDocument { get; private set; }
        private static object syncRoot = new System.Object();
        private readonly IEventAggregator _eventAggregator;
        private HdrWrapper _hdrWrapper;

        /// <summary>
        /// Document files are recognized by this extension appearing anywhere in the path (string
        /// Contains), not only at its end.
        /// </summary>
        private static string _documentExtension = ".mpaur2";


        private AuroraImageDocumentContainer()
        {
            _eventAggregator = EventInstance.EventAggregator;
            Init();
            InitImageDocument();
        }
        public static AuroraImageDocumentContainer Instance
        {
            get
            {
                //use for safe singleton
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                            _instance = new AuroraImageDocumentContainer();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Runs the HDR path check on a worker task. The error kind is read right after the message
        /// call, and dialogs are shown on the UI thread through the dispatcher.
        /// </summary>
        public async Task<bool> CheckImagesPath()
        {
            return await Task.Run(() =>
            {
                var message = _hdrWrapper.GetHDRPathesError(CurrentImageDocument.ImagePathsToLoad);
                var error = _hdrWrapper.GetLastHDRPathesError();

                switch (error)
                {
                    case HDRPathesErrorEnum.None:
                    {
                        return true;
                    }
                    // Unsupported EXIF and missing files get the dedicated dialog; any other error
                    // shows the message text in a plain message box.
                    case HDRPathesErrorEnum.UnsupportedEXIF:
                    case HDRPathesErrorEnum.FilesNotFound:
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            Dialog.Show(error,message);
                        });
                        return false;
                    }
                default:
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            MessageBox.Show(message);
                        });
                        return false;
                    }
                }
            });
        }

        public bool GetIsMultiImages()
        {
            // False when there is no document or no path array; true only for two or more paths.
            return CurrentImageDocument?.ImagePathsToLoad?.ToList().Count > 1;
        }

        public void LoadNewGroupPreset()
        {
            _eventAggregator.GetEvent<LoadNewGroup>().Publish();
        }
        public string[] GetImagesToLoad()
        {
            return CurrentImageDocument.ImagePathsToLoad;
        }

        public List<KeyValuePair<string, float>> GetImagesWithEV()
        {
            return CurrentImageDocument.ImagePathsWithEV;
        }

        /// <summary>
        /// Removes every occurrence of the path from both path lists; does nothing when
        /// ImagePathsToLoad lacks it. BracketsPaths is not changed.
        /// </summary>
        public void RemoveImagePathFromDocument(string imagePath)
        {
            if (CurrentImageDocument.ImagePathsToLoad.Contains(imagePath))
            {
                CurrentImageDocument.ImagePathsToLoad = CurrentImageDocument.ImagePathsToLoad.Where(p => p != imagePath).ToArray();
                CurrentImageDocument.ImagePathsWithEV = CurrentImageDocument.ImagePathsWithEV.Where(p => p.Key != imagePath).ToList();
            }
        }

        /// <summary>
        /// Size reported by the wrapper for the images it last examined.
        /// </summary>
        public System.Drawing.Size GetImagesToLoadSize()
        {
            return _hdrWrapper.GetLastImagesSize();
        }

        /// <summary>
        /// Create document and load image in it
        /// </summary>
        /// <param name="imagePaths">Paths of images to be loaded</param>
        public async void CreateImage(List<KeyValuePair<string, float>> imagePaths, HDRSettingWrapper hdrSettings)
        {
            // When LoadImage returns false, the new empty document stays current and the view
            // stays on the menu; the progress indicator is hidden in both cases.
            DeletePreviousDocument();
            CurrentImageDocument = new AuroraImageDocument();

            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Menu);

            _eventAggregator.GetEvent<ShowProgress>().Publish(new ProgressInfo(TranslatorExtension.Translate("Loading..."), false));

            // The load runs on a worker task so progress can show; the event and navigation follow
            // only after it completes.
            if (await Task.Run(() => CurrentImageDocument.LoadImage(imagePaths, hdrSettings, true)))
            {
                _eventAggregator.GetEvent<NewDocumentCreated>().Publish(CurrentImageDocument);
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Workspace);
            }

            _eventAggregator.GetEvent<HideProgress>().Publish();
        }

        public async Task SaveDocument(string fileName)
        {
            _eventAggregator.GetEvent<ShowProgress>().Publish(new ProgressInfo(TranslatorExtension.Translate("Saving document..."), false));

            // The save runs on a worker task; a false result shows a message, and progress is
            // hidden either way.
            if (!await Task.Run(() => CurrentImageDocument.DocumentManager.SaveDocument(fileName)))
            {
                    MessageBox.Show(TranslatorExtension.Translate("Can't save document."));
            }

            _eventAggregator.GetEvent<HideProgress>().Publish();
        }

        /// <summary>
        /// Starts loading the first path that contains the document extension and returns true at
        /// once, before loading finishes; returns false when no path matches.
        /// </summary>
        public bool TryOpenDocumentFile(IEnumerable<string> filesPath)
        {
            var docVasyaFile = GetLoadingFileDocument(filesPath);
            if (!string.IsNullOrEmpty(docVasyaFile))
            {
                LoadDocumentAsync(docVasyaFile);
                return true;
            }
            return false;
        }

        public bool GetIsDocumentFileToLoad(IEnumerable<string> files)
        {
            return files.Any(x => x.Contains(_documentExtension));
        }

        private string GetLoadingFileDocument(IEnumerable<string> filesPath)
        {
            return filesPath.FirstOrDefault(x => x.Contains(_documentExtension));
        }
        public string GetExtensionFilterForOpenFileDialog()
        {
            return Common.Infrastructure.Common.ImageFileTypes.GetExtensionFilterForOpenFileDialog(true,_documentExtension);
        }
        public string GetExtensionFilterForSaveFileDialog()
        {
            return Common.Infrastructure.Common.ImageFileTypes.GetExtensionFilterForSaveDocumentDialog(_documentExtension);
        }

        private async void LoadDocumentAsync(string fileName)
        {
            DeletePreviousDocument();
            CurrentImageDocument = new AuroraImageDocument();
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Menu);

            _eventAggregator.GetEvent<ShowProgress>().Publish(new ProgressInfo(TranslatorExtension.Translate("Loading document..."), false));

            // On success, navigation to the workspace comes before NewDocumentCreated, which is
            // the reverse of CreateImage's order.
            if (await Task.Run(() => CurrentImageDocument.DocumentManager.LoadDocument(fileName)))
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Workspace);
                _eventAggregator.GetEvent<NewDocumentCreated>().Publish(CurrentImageDocument);
            }
            else
            {
                // A missing-files error shows the file-not-found dialog with the manager's error
                // info, and any other error shows a generic message. The view then returns to the
                // landing page, and the failed document stays as CurrentImageDocument.
                var error = CurrentImageDocument.DocumentManager.LastError;
                switch (error)
                {
                    case DocumentErrorsEnum.FilesNotFound:
                    {
                        Dialog.Show(HDRPathesErrorEnum.FilesNotFound,CurrentImageDocument.DocumentManager.ErrorInfo);
                        break;
                    }
                    default:
                        MessageBox.Show(TranslatorExtension.Translate("File corrupted or not support file format."));
                        break;
                }
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Landing);
            }

            _eventAggregator.GetEvent<HideProgress>().Publish();
        }
        #region Private methods
        private void InitImageDocument()
        {
            CurrentImageDocument = new AuroraImageDocument();
        }
        /// <summary>
        /// Init document
        /// </summary>
        private void Init()
        {
            // Loads the embedded filter and workspace resources once, when the singleton is built,
            // before any document exists; the saved workspaces follow the embedded default, which
            // stays the first.
            var stream = GetStreamReader("EffectsInfo.plist", ".Resources.");
            AppStorages.FiltersInfo.Load(stream, null, true);

            stream = GetStreamReader("Aur_Default.plist", ".Resources.BundleWorkspaces.");
            AppStorages.WorkspacesList.Load(stream,false);
            AppStorages.WorkspacesList.LoadWorkspaces();
            // CheckImagesPath and GetImagesToLoadSize use the wrapper created here.
            _hdrWrapper=new HdrWrapper();
        }

        /// <summary>
        /// The resource name is the assembly name, the dotted folder and the file name, e.g. the
        /// assembly name followed by .Resources.BundleWorkspaces.Aur_Default.plist; returns null
        /// when no such resource exists.
        /// </summary>
        private Stream GetStreamReader(string fileName, string folder = ".Resources.")
        {
            var assembly = Assembly.GetExecutingAssembly();
            var resourceName = assembly.GetName().Name + folder + fileName;
            return assembly.GetManifestResourceStream(resourceName);
        }

        /// <summary>
        /// Cleans and drops the current document, then forces a collection so memory held by the
        /// old document can be reclaimed before the new one is built.
        /// </summary>
        private void DeletePreviousDocument()
        {
            if (CurrentImageDocument == null)
                return;

            CurrentImageDocument.CleanDocument();
            CurrentImageDocument = null;
            GC.Collect();
        }

        #endregion
    }
}
