/*
 * Builds a batch-processing preview. A thumbnail of one source image is loaded on a background
 * task and reported through the progress sink. It is then added to a Processing instance as a new
 * image layer, with an optional preset. The rendered result goes back through the same sink.
 * Process chains these steps with ContinueWith, so each step reads the previous task's Result.
 */
using Common.Core.Containers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.MiplModels;
using Common.Core.Models.BatchProcessing.Base;
using Common.Core.Operations.Layers;
using Common.Core.Processing;
using CyraTo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace Common.Core.Models.BatchProcessing
{
    public class BatchProcessingPreviewModel : BatchProcessingBaseModel
    {
        /// <summary>
        /// Receives both the raw thumbnail and each rendered preview; when null, reports are
        /// skipped.
        /// </summary>
        private IProgress<BitmapSource> _update;

        public BatchProcessingPreviewModel(TaskScheduler scheduler, IProgress<BitmapSource> update)
        {
            _update = update;
        }


        /// <summary>
        /// Process images specified paths using specific preset.
        /// </summary>
        public Task Process(IEnumerable<string> paths, Processing.Processing processing, IFiltersGroupDTO preset, Size previewSize, bool IsRaw)
        {
            // Default ContinueWith runs each step even after the previous one faulted; reading
            // Result then rethrows that failure wrapped in an AggregateException.
            return LoadImage(paths, previewSize)
                .ContinueWith(task => RaiseUpdateImage(task))
                .ContinueWith(task => ProcessImage(task, processing, preset));
        }

        /// <summary>
        /// Load bitmap from file using SmartMip.
        /// </summary>
        private Task<MiplImage> LoadImage(IEnumerable<string> paths, Size size)
        {
            return Task.Factory.StartNew(() =>
            {
                // With raw develop applied at load and several bracketed paths, the middle
                // exposure is used; otherwise the first path, so an empty sequence throws inside
                // the task.
                var path = Common.Core.Containers.AppStorages.AppSettings.IsRawDevelopApplyInLoadImage && paths.Count() > 1 ? GetMiddleBracketPath(paths) : paths.First();
                var commonWrapper = new CommonWrapper();
                var flags = ImageOpenFlagWrapper.ICNM_FORCE_FORMAT_ARGB | ImageOpenFlagWrapper.ICNM_GEN_THUMBNAIL | ImageOpenFlagWrapper.ICNM_FORCE_3_CH | ImageOpenFlagWrapper.ICNM_RAW_CS_INIT_IGNORE_TIFF;
                if (Common.Core.Containers.AppStorages.AppSettings.IsRawDevelopApplyInLoadImage)
                {
                    flags |= ImageOpenFlagWrapper.ICNM_APPLY_RAW_PROCESSING;
                }

                return commonWrapper.OpenThumbnail(path, size, flags);
            });
        }

        private string GetMiddleBracketPath(IEnumerable<string> paths)
        {
            List<KeyValuePair<string, float>> sortedPaths = HdrWrapper.SortPathsByEV(paths.ToList());
            // For 3 paths this gives (3-1)/2 = 1, the true middle; for 4 it also gives 1, the
            // earlier of the two middle entries.
            int middleIndex = (sortedPaths.Count - 1) / 2;
            return sortedPaths[middleIndex].Key;
        }


        /// <summary>
        /// Update BitmapSource in asynchronous way.
        /// </summary>
        private MiplImage RaiseUpdateImage(Task<MiplImage> task)
        {
            BitmapSource bitmapSource = task.Result.GetImage();
            _update?.Report(bitmapSource);
            return task.Result;
        }

        private void ProcessImage(Task<MiplImage> task, Processing.Processing processing, IFiltersGroupDTO preset)
        {
            //New Layer ID should be according to next number in document
            uint next = _numberGenerator.GetNextID();

            try
            {
                // The handler is attached before any operation is queued, so the render triggered
                // below reaches PreviewRenderFinished.
                processing.RenderFinished += PreviewRenderFinished;
                processing.EnqueueOperation(new AddImageLayerOperation(task.Result, next));

                if (preset != null)
                {
                    SetLayerProperties(processing, next);
                    AddDevelopLayer(processing, task.Result, preset, next);
                    AddPresetToPrecessing(processing, preset, task.Result, next);
                    SetPresetAmount(processing, preset.Amount, next);
                }

                // Rendering is queued after all layer operations, with the thumbnail size for both
                // size arguments.
                AddRenderOperation(processing, task.Result.GetSize(), task.Result.GetSize());

            }
            catch
            {

            }
        }

        public void PreviewRenderFinished(IRenderResult renderResult)
        {
            BitmapSource bitmapSource = renderResult.ImageCurrent.Image;
            // A frozen bitmap can be used from threads other than its creator's, so the reported
            // preview can cross to the UI thread; bitmaps that cannot freeze are reported as they
            // are.
            if (bitmapSource.CanFreeze)
            {
                bitmapSource.Freeze();
            }
            //Update UI
            _update?.Report(bitmapSource);
        }

    }
}
