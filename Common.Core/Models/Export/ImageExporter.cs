/*
 * Exports an image document to a file and then carries the source file's Exif data over to the
 * export through an ExifToolWrapper. Export picks a writer delegate by file format, runs it on the
 * thread pool, then calls the wrapper with the source and export paths. When both paths name the
 * same file, the wrapper first copies the source's data into a temporary file next to the export,
 * so that data is read before the save replaces the source, and writes it back afterwards.
 * Failures are not thrown to the caller; each call resets ExportError and fills it with any error
 * text.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.DataModels.Export.Models;

namespace Common.Core.Models.Export
{
    public class ImageExporter
    {        
        private ExifToolWrapper _exifToolWrapper;

        public ImageExporter()
        {
            Init();
        }
        public string ExportError { get; private set; }

        public async Task Export(ExportParameters parameters, CancellationToken token, IImageDocument document)
        {                      
            ExportError = string.Empty;
            try
            {

                // An unsupported format throws here, before anything is saved, and ends up as
                // ExportError text.
                Action<ExportParameters, IImageDocument> writer = GetExportAction(parameters.FileFormat);  
                if (GetOriginalIsOverwritten(parameters))
                {
                    var diretory = Path.GetDirectoryName(parameters.ExportFilePath);
                    var tempFile = Path.Combine(diretory, "tempExif.mie");
                    // This step must come before Save, because Save replaces the file being read.
                    // For example, C:\a\Img.jpg exported to c:\a\img.jpg gives the temp file
                    // c:\a\tempExif.mie.
                    SetExifToFile(parameters.FilePathOriginalMiddle, tempFile, false);
                    await Save(writer, parameters, document);
                    SetExifFromFile(tempFile, parameters.ExportFilePath);
                }
                else
                {
                    await Save(writer, parameters, document);               
                    // The source is untouched in this branch, so it can be read directly after
                    // saving.
                    SetExifToFile(parameters.FilePathOriginalMiddle, parameters.ExportFilePath, true);
                }
               
            }
            catch (OperationCanceledException)
            {
            
            }
            catch (Exception ex)
            {
                // The text is the exception's full type name, plus its message on a new line when
                // the message is non-empty.
                ExportError = "Exception occurred during export: " + ex.GetType().FullName;
                if (!string.IsNullOrEmpty(ex.Message))
                {
                    ExportError = ExportError +Environment.NewLine+ ex.Message;
                }
            }
        }

        /// <summary>
        /// A case-insensitive match is treated as an overwrite of the source.
        /// </summary>
        private static bool GetOriginalIsOverwritten(ExportParameters parameters)
        {
            // Paths that differ only in case name the same file.
            return string.Equals(parameters.FilePathOriginalMiddle, parameters.ExportFilePath, StringComparison.OrdinalIgnoreCase);
        }

        private void Init()
        {
            _exifToolWrapper = new ExifToolWrapper();
        }
        private void SaveImage(ExportParameters parameters, IImageDocument document)
        {
            // Layers are assumed to be ordered bottom to top. An empty list throws here, and
            // Export turns that into ExportError. The bottom layer's IsRaw flag selects the
            // sharpen parameters.
            var topLayer = document.LayersManager.Layers.Last();
            var bottomLayer = document.LayersManager.Layers.First();
            document.ExportManager.ExportImage(
                parameters.CreateMiplExportParameters(document.ImageStorage.FlipRotateInfo), new System.Drawing.Size(parameters.Width, parameters.Height),
                topLayer, SharpenTypeCollections.GetEffectParamsForSharpen(parameters.SharpenType, bottomLayer.IsRaw));           
        }
        private void SaveLayeredImage(ExportParameters parameters, IImageDocument document)
        {
            var topLayer = document.LayersManager.Layers.Last();
            var bottomLayer = document.LayersManager.Layers.First();
            // Only enabled layers are passed, sorted by ID, together with the top layer.
            document.ExportManager.ExportImage(
              parameters.CreateMiplExportParameters(document.ImageStorage.FlipRotateInfo), new System.Drawing.Size(parameters.Width, parameters.Height),
              document.LayersManager.Layers.Where(x => x.LayerEnabled == LayerEnabledEnum.Enabled).OrderBy(x => x.ID).ToList(),               
              topLayer, SharpenTypeCollections.GetEffectParamsForSharpen(parameters.SharpenType, bottomLayer.IsRaw));
        }
        private Action<ExportParameters, IImageDocument> GetExportAction(Infrastructure.DataModels.Export.Enums.FileFormats fileFormat)
        {
            switch (fileFormat)
            {
                // Jpg, Jpeg, Tif, Tiff and Webp all flatten to the top layer. Only Mipl keeps the
                // layers.
                case Infrastructure.DataModels.Export.Enums.FileFormats.Jpg:
                case Infrastructure.DataModels.Export.Enums.FileFormats.Jpeg:
                case Infrastructure.DataModels.Export.Enums.FileFormats.Tif:
                case Infrastructure.DataModels.Export.Enums.FileFormats.Tiff:
                case Infrastructure.DataModels.Export.Enums.FileFormats.Webp:
                    return SaveImage;               
                case Infrastructure.DataModels.Export.Enums.FileFormats.Mipl:
                    return SaveLayeredImage;

                default:
                    throw new NotImplementedException("Exporting for the format '" + fileFormat.ToString() + "' not implemented!");
            }
        }
        private async Task Save(Action<ExportParameters,IImageDocument> action, ExportParameters parameters, IImageDocument document)
        {
            // Runs the synchronous writer off the calling thread. The cancellation token is not
            // passed to the task.
            await Task.Run(() =>
            {
                action(parameters, document);
            });
        }

        private void SetExifToFile(string sourcePath, string targetPath, bool needToDeleteOriginal)
        {
            _exifToolWrapper.CopyExifData(sourcePath, targetPath, needToDeleteOriginal);
        }

        private void SetExifFromFile(string sourcePath, string targetPath)
        {
            _exifToolWrapper.CopyExifDataFromFile(sourcePath, targetPath);
        }

    }
}
