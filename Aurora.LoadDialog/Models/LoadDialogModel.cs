/*
 * Routes load-dialog actions from the view model to the shared document container, the navigation
 * manager and the command mediator, and keeps no document state of its own. Images load in two
 * steps: the chosen paths are stored on the current image document, then navigation switches to
 * the image-loading view. Document files go through TryOpenDocumentFile instead, and its boolean
 * result tells the caller whether to fall back to loading the same paths as images. The save,
 * close and availability checks read the current module and permissions each time they are called.
 */
using Aurora.Core.Documents;
using Common.BatchProcessing.Models;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace Aurora.LoadDialog.Models
{
    public class LoadDialogModel
    {
        private const string TutorialURL = "http://fx.links.example/BJ";
        private const string UserGuideURL = "http://fx.links.example/BJ?c_url=1";
        private const string MorePresetsURL = "http://fx.links.example/BJ?c_url=2";
        private const string LuminarURL = "http://fx.links.example/BJ?c_url=3";

        protected readonly IEventAggregator _eventAggregator;

        public LoadDialogModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        /// <summary>
        /// The paths are stored before navigating, and any earlier list is replaced. Swapping the
        /// two steps would switch views while the document still holds the previous path list.
        /// </summary>
        public void AddImage(string[] filePaths)
        {
            AuroraImageDocumentContainer.Instance.CurrentImageDocument.ImagePathsToLoad = filePaths;

            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.ImageLoadingView);
        }

        /// <summary>
        /// Returns true when the container accepted the paths as a document file. The view model
        /// treats false as the cue to load the same paths as images.
        /// </summary>
        public bool OpenDocument(string[] filePaths)
        {
            return AuroraImageDocumentContainer.Instance.TryOpenDocumentFile(filePaths);
        }

        public bool GetIsDocumentFile(IEnumerable<string> files)
        {
            return AuroraImageDocumentContainer.Instance.GetIsDocumentFileToLoad(files);
        }

        /// <summary>
        /// Builds three paths by plain concatenation onto the application base directory. The files
        /// are not checked for existence here.
        /// </summary>
        public void OpenSampleImage()
        {
            string sample1 = AppDomain.CurrentDomain.BaseDirectory + @"Data\Sample images\A2018 - Sample 1.jpg";
            string sample2 = AppDomain.CurrentDomain.BaseDirectory + @"Data\Sample images\A2018 - Sample 2.jpg";
            string sample3 = AppDomain.CurrentDomain.BaseDirectory + @"Data\Sample images\A2018 - Sample 3.jpg";
            AuroraImageDocumentContainer.Instance.CurrentImageDocument.ImagePathsToLoad = new[] { sample1, sample2, sample3 };

            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.ImageLoadingView);
        }

        /// <summary>
        /// Runs the image-type filter through the UI dispatcher at Loaded priority. Invoke is
        /// synchronous, so paths has been assigned by the time it is returned.
        /// </summary>
        public IEnumerable<string> CheckPathes(IEnumerable<string> filesPath)
        {
            IEnumerable<string> paths = null;
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Loaded, new Action(() => { paths = ImageFileTypes.GetCorrectImagePathes(filesPath); }));
            return paths;
        }

        public string GetApplicationVersion()
        {
            Version version = Assembly.GetEntryAssembly().GetName().Version;
            return $"{version.Major}." + $"{version.Minor}." + $"{version.Build} " + $"({version.Revision})";
        }

        public void BrowseTutorial() { OpenURL(TutorialURL); }
        public void BrowseUserGuide() { OpenURL(UserGuideURL); }
        public void BrowseMorePresets() { OpenURL(MorePresetsURL); }
        public void BrowseLuminar() { OpenURL(LuminarURL); }
        /// <summary>
        /// Executes the mediator's ShowBatch command, whose action the view model binds to
        /// NavigationModel.ShowBatch.
        /// </summary>
        public void OpenBatchProcessing() { CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().BatchCommands.ShowBatch.Execute(); }

        /// <summary>
        /// The caller gets control back as soon as the container's save first awaits, and
        /// completion cannot be observed from here.
        /// </summary>
        public async void SaveDocumentAsync(string fileName)
        {
            await AuroraImageDocumentContainer.Instance.SaveDocument(fileName);
        }

        /// <summary>
        /// Saves synchronously through the current document's own DocumentManager rather than
        /// through the container.
        /// </summary>
        public void SaveDocument(string fileName)
        {
            AuroraImageDocumentContainer.Instance.CurrentImageDocument.DocumentManager.SaveDocument(fileName);
        }

        /// <summary>
        /// Relies on the numeric order of NavigationToViewEnum: loading is allowed from
        /// HistogramView up to but excluding ImageLoadingView, and in BatchView. Adding or
        /// reordering enum members changes which views qualify.
        /// </summary>
        public bool CanLoadFile()
        {
            NavigationToViewEnum module = NavigationManager.Instance.GetCurrentModule();
            bool result = false;
            if ((module >= NavigationToViewEnum.HistogramView && module < NavigationToViewEnum.ImageLoadingView) || module == NavigationToViewEnum.BatchView) result = true;
            return result;
        }

        /// <summary>
        /// Returns false at once without the Save permission. Otherwise the module must lie from
        /// LocalAdjectmentsView up to but excluding ExportView in enum order, or be BatchView.
        /// </summary>
        public bool GetCanSaveDocument()
        {
            if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.Save))
                return false;

            bool result = false;
            NavigationToViewEnum module = NavigationManager.Instance.GetCurrentModule();
            if ((module >= NavigationToViewEnum.LocalAdjectmentsView && module < NavigationToViewEnum.ExportView) || module == NavigationToViewEnum.BatchView)
                result = ApplicationHelper.Instance.IsEnabled(PermissionEnum.Save);
            return result;
        }

        /// <summary>
        /// The document is cleaned first. Closing the main window is then dispatched at
        /// ApplicationIdle priority, and Invoke waits until that has run.
        /// </summary>
        public void Close()
        {
            AuroraImageDocumentContainer.Instance.CurrentImageDocument.CleanDocument();
            Application.Current.Dispatcher.Invoke(() => Application.Current.MainWindow.Close(), DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// With no current document this reports no unsaved changes instead of throwing.
        /// </summary>
        public bool GetUnsavedChangesPresent()
        {
            return AuroraImageDocumentContainer.Instance.CurrentImageDocument != null && AuroraImageDocumentContainer.Instance.CurrentImageDocument.GetUnsavedChangesPresent();
        }

        public string GetExtensionForDocument()
        {
            return AuroraImageDocumentContainer.Instance.GetExtensionFilterForSaveFileDialog();
        }

        public string GetDocumentName()
        {
            return AuroraImageDocumentContainer.Instance.CurrentImageDocument.Name;
        }

        /// <summary>
        /// Hands the string to Process.Start, which opens it with the system's default handler.
        /// </summary>
        private void OpenURL(string url)
        {
            Process.Start(url);
        }
    }
}
