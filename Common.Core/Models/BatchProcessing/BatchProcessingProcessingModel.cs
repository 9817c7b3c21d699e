/*
 * Runs one batch item. It loads an image, either merged as HDR from several paths or opened from
 * the first path. It then queues the layer, develop, preset, sharpening and export operations on
 * the given Processing and blocks until the export callback signals the shared reset event. Every
 * exception while building the queue, including cancellation, comes out as
 * OperationCanceledException. The callback also reports a running count of finished items through
 * the progress sink.
 */
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Operations;
using Common.Core.Operations.Layers;
using Common.Core.Processing.RenderSettings;
using Common.Core.MiplModels;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models;
using CyraTo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

namespace Common.Core.Models.BatchProcessing
{
    public class BatchProcessingProcessingModel : Base.BatchProcessingBaseModel
    {
        #region private fields        

        /// <summary>
        /// Receives the running count of finished exports.
        /// </summary>
        private IProgress<int> _update;
        /// <summary>
        /// Count of exports finished by this model; MainProcessingFinished raises it by one.
        /// </summary>
        private int _progress;
        /// <summary>
        /// A separate helper from the base class's one; this one builds full export settings rather
        /// than preview settings.
        /// </summary>
        private BatchSettingsHelper _batchSettingsHelper;

        #endregion

        #region constructor

        public BatchProcessingProcessingModel(IProgress<int> update)
        {
            this._update = update;
            _progress = 0;
            _batchSettingsHelper = new BatchSettingsHelper();
        }

        #endregion

        #region public methods      

        /// <summary>
        /// The attribute lets the AccessViolationException catch below work under .NET Framework.
        /// Any exception is replaced by a new OperationCanceledException that does not carry the
        /// caught exception.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public void Process(
            IEnumerable<string> paths,
            Processing.Processing processing,
            IFiltersGroupDTO preset,
            ExportParameters parameters,
            bool isRaw,
            BatchHDRSettings settings,
            System.Threading.CancellationToken exit)
        {
            try
            {
                exit.ThrowIfCancellationRequested();
                // The layer ID is taken before loading, so it is used up even when loading yields
                // no image.
                uint idLayer = this._numberGenerator.GetNextID();

                var image = LoadImage(paths, isRaw, settings, exit);

                exit.ThrowIfCancellationRequested();

                // A null image returns before the Wait below, so no export is queued and no
                // progress is reported.
                if (image == null)
                {
                    return;
                }

                processing.EnqueueOperation(new AddImageLayerOperation(image, idLayer));

                exit.ThrowIfCancellationRequested();

                SetLayerProperties(processing, idLayer);

                exit.ThrowIfCancellationRequested();

                // With a preset, the develop layer, the preset filters and the preset amount are
                // queued in that order. Without one, only Luminar adds a develop layer, and it
                // uses default values.
                if (preset != null)
                {
                    AddDevelopLayer(processing, image, preset, idLayer);

                    AddPresetToPrecessing(processing, preset, image, idLayer);

                    SetPresetAmount(processing, preset.Amount, idLayer);
                }
                else
                {
                    if (ApplicationHelper.Instance.IsLuminar)
                    {
                        AddDevelopLayer(processing, image, preset, idLayer);
                    }
                }

                exit.ThrowIfCancellationRequested();

                // Sharpening is queued whether or not there is a preset.
                AddSharpenFilter(processing, image, parameters.SharpenType, isRaw, idLayer);

                exit.ThrowIfCancellationRequested();

                var originalSize = image.GetSize();
                var targetSize = new Size(parameters.Width, parameters.Height);

                exit.ThrowIfCancellationRequested();

                // Only the ImageProcessorSettings part of the render setting is used, for the
                // export.
                var renderSetting = this._batchSettingsHelper.CreateRenderSetting(originalSize, targetSize);

                var imageProcessorSettings = renderSetting.ImageProcessorSettings;

                exit.ThrowIfCancellationRequested();

                // The export operation calls MainProcessingFinished when it completes, and that
                // call releases the Wait below.
                processing.EnqueueOperation(new ExportImageOperation(
                                                parameters.CreateMiplExportParameters(null),
                                                imageProcessorSettings, 
                                                MainProcessingFinished));
            }
            catch (AccessViolationException)
            {
                throw new OperationCanceledException();
            }
            catch
            {
                throw new OperationCanceledException();
            }

            // Outside the try, so it waits only when the queue was built. This method never calls
            // Reset, so the event stays signaled until something resets it through ResetEvent;
            // until then a later Wait returns at once.
            this._manualReset.Wait();
        }
        #endregion

        #region private methods    

        [HandleProcessCorruptedStateExceptions]
        private MiplImage LoadImage(
            IEnumerable<string> paths,
            bool isRaw,
            BatchHDRSettings settings,
            System.Threading.CancellationToken exit)
        {
            try
            {
                MiplImage miplImage;

                // With this setting on, images go through the HDR merge even for a single path;
                // otherwise only the first path is opened.
                if (AppStorages.AppSettings.IsRawDevelopApplyInLoadImage)
                {
                    var common = new HdrWrapper();

                    var setting = (HDRSettingWrapper)settings;

                    // Denoise applies only to raw input.
                    setting.Denoise = isRaw && settings.IsDenoiseEnabled;

                    // Ghost reduction needs the option enabled and either raw input or more than
                    // one path.
                    setting.Deghost = settings.IsGhostReduction && (isRaw || paths.Count() > 1);

                    // A single path or NoReference gives index 0, LastReference the last index,
                    // and any other reference the middle index rounded down. For example, 4 paths
                    // give (4 - 1) / 2 = 1.
                    if (setting.Deghost)
                    {
                        // Example: with 5 paths and a middle reference the index is (5 - 1) / 2 = 2;
                        // the last reference gives 4.
                        setting.DeghostReferenceImageIndex =
                            paths.Count() == 1 || settings.EVReference == EVReference.NoReference
                                ? 0
                                : settings.EVReference == EVReference.LastReference
                                    ? paths.Count() - 1
                                    : (paths.Count() - 1) / 2;
                    }

                    // SingleImageHDR keeps its value only for a single path and is forced off for
                    // brackets.
                    setting.SingleImageHDR = paths.Count() == 1 ? setting.SingleImageHDR : false;

                    exit.ThrowIfCancellationRequested();

                    // Paths are ordered by exposure value before merging, and only the path
                    // strings are passed on.
                    var sortedPaths = HdrWrapper.SortPathsByEV(paths.ToList()).Select(p => p.Key).ToArray();

                    exit.ThrowIfCancellationRequested();

                    setting.fullOpen = true;
                    common.MakeHDR(sortedPaths, setting);
                    miplImage = common.MiplImage;
                }
                else
                {
                    var common = new CommonWrapper();

                    ImageOpenFlagWrapper flags = ImageOpenFlagWrapper.RunNoisReduction |
                                                 ImageOpenFlagWrapper.FitOn2Gpu |
                                                 ImageOpenFlagWrapper.ExtraMetadata |
                                                 ImageOpenFlagWrapper.ExtraMetadataExif;

                    if (AppStorages.AppSettings.IsRawDevelopApplyInLoadImage)
                    {
                        flags = flags | ImageOpenFlagWrapper.SelectiveDemosaicAndColorSpace;
                    }

                    // Only the first path is opened. An empty path list throws here and comes out
                    // as OperationCanceledException.
                    miplImage = common.OpenImage(paths.First(), flags);
                }

                return miplImage;
            }
            catch (AccessViolationException)
            {
                throw new OperationCanceledException();
            }
            catch
            {
                throw new OperationCanceledException();
            }
            
        }

        /// <summary>
        /// The counter is raised before it is reported, so the first finished export reports 1.
        /// Setting the event then releases the Wait in Process.
        /// </summary>
        private void MainProcessingFinished()
        {
            this._update.Report(++this._progress);
            this._manualReset.Set();
        }

        #endregion
    }
}
