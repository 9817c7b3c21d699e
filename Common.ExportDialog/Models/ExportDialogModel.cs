/*
 * Runs image export for one document and reports progress through Prism events. GetFilePath and
 * GetImageSize supply defaults for the dialog. ExportImage shows progress, creates the target
 * folder and awaits the exporter. It then either passes the file to the plugin host or saves the
 * parameters as the next defaults, and always publishes ExportFinished and HideProgress at the
 * end. ExportImagePlugin builds plugin parameters and a target path, then delegates to
 * ExportImage. A cancellation source created for each export is shared with OnExportCancelled.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Models.Export;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Settings;
using Common.Localizer.Helpers;
using Common.Plugin;
using Prism.Events;

namespace Common.ExportDialog.Models
{
    public class ExportDialogModel
    {
        #region Fields

        protected readonly IEventAggregator _eventAggregator;
        protected readonly IPluginManager _pluginManager;

        private ParametersModel _parametersModel;

        /// <summary>
        /// Replaced on every ExportImage call, so OnExportCancelled cancels only the most recent
        /// export.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        private IImageDocument _document;

        public Func<bool> RequestOverwrite;

        #endregion


        #region Constructors

        public ExportDialogModel(IImageDocument document)
        {
            if (document == null)
                throw new Exception("document is null");

            _document = document;

            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _pluginManager = PluginManager.Instance;

            Init();
        }

        #endregion

        #region Methods

        public string GetFilePath()
        {
            string filePath = string.Empty;
            if (_document != null)
            {
                // In plugin mode the host's image path is used as is; otherwise the path is
                // rebuilt from the saved export settings.
                if (_pluginManager.IsPluginMode)
                {
                    filePath = _document.ImagePath;
                }
                else
                {
                    string dv = CommonSettings.Instance.ExportParameters.ExportFilePath;
                    // Falls back when no path was saved or its folder no longer exists.
                    string dir = (string.IsNullOrEmpty(dv) || !Directory.Exists(Path.GetDirectoryName(dv)))
                        ? ExportParameters.GetFallbackDirectory()
                        : Path.GetDirectoryName(dv);

                    // The first layer's name is used unchanged. The document name with .jpg
                    // appended is used only when there are no layers or the name is null, e.g.
                    // photo.png becomes photo.jpg.
                    string name = _document.LayersManager.Layers.FirstOrDefault()?.Name ??
                                     Path.GetFileNameWithoutExtension(_document.Name) + ".jpg";
                    filePath = Path.Combine(dir, name);
                }
            }

            return filePath;
        }

        public Size GetImageSize()
        {
            if (_document != null)
            {
                return new Size(
                    _document.ImageStorage.ImageInfo.CurrentImageSize.Width,
                    _document.ImageStorage.ImageInfo.CurrentImageSize.Height);
            }

            return new Size(1, 1);
        }

        public void CloseDialog()
        {
            RaiseExportFinished();
        }

        public async Task ExportImage(ExportParameters parameters)
        {
            // Progress is raised before the try. The finally hides it and raises ExportFinished
            // whether the export succeeds, throws or is cancelled, and exceptions still reach the
            // caller.
            RaiseShowProgress(TranslatorExtension.Translate("Exporting image..."));
            try
            {
                _cancellationTokenSource = new CancellationTokenSource();

                string directory = Path.GetDirectoryName(parameters.ExportFilePath);

                // Ensures the folder exists so the exporter can write to a newly chosen location.
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                await new ImageExporter().Export(parameters, _cancellationTokenSource.Token, _document);

                // Plugin mode hands the written file back to the host through ImportImage instead
                // of saving parameters.
                if (_pluginManager.IsPluginMode)
                {
                    _pluginManager.ImportImage(parameters.ExportFilePath);
                }
                else
                {
                    // save export parameters, when export is inside main app. It's not saved in plugin app
                    CommonSettings.Instance.SaveExportParameters(parameters);
                }
            }
            finally
            {
                RaiseExportFinished();
                RaiseHideProgress();
            }
        }

        public async Task ExportImagePlugin()
        {
            ExportParameters parameters = ExportParameters.GetPluginParameters(GetImageSize());

            parameters.FilePathOriginalMiddle = _document.ImagePath;

            // A result path set by the plugin manager wins; otherwise a default path is derived.
            string path = _pluginManager.ResultPath;
            if (string.IsNullOrEmpty(_pluginManager.ResultPath))
            {
                path = GetFilePath();
                // Outside external-editor mode the extension becomes .TIF and an existing file is
                // kept. E.g. C:\out\photo.jpg becomes C:\out\photo.TIF, and if that file exists, a
                // numbered name such as photo_0.TIF is chosen.
                if (!PluginHelper.Instance.IsExternalEditor)
                {
                    string extension = Path.GetExtension(path);
                    path = path.Replace(extension, ".TIF");
                    extension = Path.GetExtension(path);
                    if (File.Exists(path))
                    {
                        path = GetNewFilePath(path.Replace(extension, ""), extension);
                    }
                }
            }
            parameters.ExportFilePath = path;

            await ExportImage(parameters);
        }

        #endregion

        #region Private methods

        private void Init()
        {

        }

        private void OnExportCancelled()
        {
            _cancellationTokenSource?.Cancel();
            RaiseHideProgress();
            RaiseExportFinished();
        }

        /// <summary>
        /// Returns the first free name among path_0, path_1 and so on; e.g. if photo_0.TIF exists
        /// and photo_1.TIF does not, the result is photo_1.TIF.
        /// </summary>
        private string GetNewFilePath(string path, string extension)
        {
            int number = 0;
            string newPath = path + "_" + number + extension;
            while (File.Exists(newPath))
            {
                newPath = path + "_" + number + extension;
                number++;
            }

            return newPath;
        }

        private void RaiseShowProgress(string message)
        {
            _eventAggregator.GetEvent<ShowProgress>().Publish(new ProgressInfo(message, false));
        }

        private void RaiseHideProgress()
        {
            _eventAggregator.GetEvent<HideProgress>().Publish();
        }

        private void RaiseExportFinished()
        {
            _eventAggregator.GetEvent<ExportFinished>().Publish();
        }

        #endregion
    }
}
