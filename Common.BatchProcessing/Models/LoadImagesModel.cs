/*
 * Loads image previews and groups them into brackets on background tasks, and screens incoming
 * paths against the previews already loaded. LoadPreviews and LoadBrackets both build view models
 * with the preview width given at construction. Each one is reported through the caller's progress
 * object as soon as it is made, and LoadBrackets also returns the finished groups. CheckPaths
 * filters paths against the current previews, so passing its result to the loaders keeps an image
 * from being loaded twice.
 */
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Models.Base;
using Common.BatchProcessing.ViewModels;
using Common.Infrastructure.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Common.BatchProcessing.Models
{
    public class LoadImagesModel : BatchBaseModel
    {
        #region Private Fields

        /// <summary>
        /// Width handed to every preview view model that the two loaders create.
        /// </summary>
        private int _previewWidth = 0;
        private object _lock = new object();

        #endregion


        #region Constructor

        public LoadImagesModel(BatchData data, int width) : base(data)
        {
            _previewWidth = width;
        }

        #endregion

        #region Public Methods

        public Task LoadPreviews(IEnumerable<string> files, IProgress<PreviewViewModel> progress)
        {
            // Load previews
            return Task.Factory.StartNew(() =>
            {
                foreach (var file in files)
                {
                    // One report per file, in the order of files, raised from the worker thread.
                    progress.Report(new PreviewViewModel(file, _previewWidth));
                }
            });
        }

        public Task<ObservableCollection<BracketViewModel>> LoadBrackets(IEnumerable<string> files,
                                                                            IEnumerable<PreviewViewModel> old,
                                                                            IProgress<PreviewViewModel> progress)
        {
            // Bracket
            return Task.Factory.StartNew(() =>
            {

                // New files and the previews already loaded are merged, then sorted by extension,
                // then capture time, then name, so images of one format sit together in shot order
                // before grouping. Every old preview must be an HDRPreviewViewModel, or the cast
                // throws.
                var allImages = files.Select(f => new HDRPreviewViewModel(f, _previewWidth))
                                    .Concat(old.Select(i => (HDRPreviewViewModel)i))
                                    .OrderBy(p => p.FileInfo.Extension)
                                    .ThenBy(p => p.Timestamp)
                                    .ThenBy(p => p.FileInfo.Name);

                ObservableCollection<BracketViewModel> brackets = new ObservableCollection<BracketViewModel>();

                bool bracketNotAdded = false;

                foreach (var preview in allImages)
                {

                    if (brackets.Any())
                    {
                        // Add on the last group returns true when the preview joins it, and a
                        // false result opens a new group below. The first preview always opens a
                        // group, because the flag starts false and no group exists yet.
                        bracketNotAdded = brackets.Last().Add(preview);
                    }

                    if (!bracketNotAdded)
                    {
                        BracketViewModel newBracket = new BracketViewModel();
                        newBracket.Add(preview);
                        brackets.Add(newBracket);
                    }

                    // Each preview is reported after it has been placed, whether it joined a group
                    // or started one.
                    progress.Report(preview);

                }

                return brackets;
            });
        }

        public Task<IEnumerable<string>> CheckPaths(IEnumerable<string> files, IEnumerable<PreviewViewModel> previews)
        {
            return Task.Factory.StartNew(() =>
                                        {
                                            var correctFiles = ImageFileTypes.GetCorrectImagePathes(files);

                                            if (correctFiles.Any() && previews.Any())
                                            {
                                                // A path is dropped when any existing preview's
                                                // FullName contains it. Where runs lazily, so the
                                                // previews are scanned when the caller enumerates
                                                // the result, not inside this task.
                                                return correctFiles.Where(f => !previews.Any(p => p.FullName.Contains(f)));
                                            }

                                            return correctFiles;
                                        });
        }

        #endregion
    }
}
