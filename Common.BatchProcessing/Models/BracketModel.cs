/*
 * Builds an ordered bracket of HDR previews: both public methods check a candidate against a
 * neighbour already in the list and, if it fits, insert it so the list stays sorted by Timestamp.
 * ManualAdd checks only size and file extension against the last entry, and it changes the
 * collection on the calling thread. Add also checks EXIF exposure and camera settings and the time
 * gap, and it routes its inserts through AddPreview onto the WPF dispatcher. A rejected candidate
 * gives false and leaves the collection unchanged.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Common.BatchProcessing.Helpers;
using Common.BatchProcessing.ViewModels;
using Common.Core.MiplModels;

namespace Common.BatchProcessing.Models
{
    /// <summary>
    /// Model for prepare Brackets list from preview models
    /// </summary>
    public class BracketModel
    {
        private CommonWrapper _reader = new CommonWrapper();

        /// <summary>
        /// Returns false for a null preview, or for one whose Size or file extension differs from
        /// the last entry. When the last entry is not an HDRPreviewViewModel, as on an empty list,
        /// the preview is appended with no checks.
        /// </summary>
        public bool ManualAdd(ObservableCollection<PreviewViewModel> collection, HDRPreviewViewModel preview)
        {
            if (preview == null)
            {
                return false;
            }

            var item = collection.LastOrDefault() as HDRPreviewViewModel;
            if (item == null)
            {
                collection.Add(preview);
                return true;
            }

            // Check resolution
            if (item.Size != preview.Size)
            {
                return false;
            }

            // Check to different ext
            if (item.FileInfo.Extension != preview.FileInfo.Extension)
            {
                return false;
            }

            // Inserts before the first entry with a strictly later Timestamp, so a preview with a
            // timestamp equal to an existing one goes after it; if no entry is later, it goes at
            // the end.
            var next = collection.FirstOrDefault(i => ((HDRPreviewViewModel)i).Timestamp > preview.Timestamp);

            // finding a place to last inserting
            int index = next == null ? collection.Count : collection.IndexOf(next);
            collection.Insert(index, preview);

            return true;
        }

        /// <summary>
        /// On an empty collection the first preview is accepted without any check. Otherwise the
        /// candidate is compared with the latest entry taken before it or, if it is the earliest,
        /// with the first entry at or after it.
        /// </summary>
        public bool Add(ObservableCollection<PreviewViewModel> collection, HDRPreviewViewModel preview)
        {
            if (preview == null)
            {
                return false;
            }

            if (!collection.Any())
            {
                AddPreview(collection, preview);
                return true;
            }

            // Compare with previous
            var item = collection.LastOrDefault(i => ((HDRPreviewViewModel)i).Timestamp < preview.Timestamp) as HDRPreviewViewModel;
            if (item == null)
            {
                // If first than others - compare with next
                item = collection.FirstOrDefault(i => ((HDRPreviewViewModel)i).Timestamp >= preview.Timestamp) as HDRPreviewViewModel;
            }
            if (item.ExifData == null || preview.ExifData == null)
            {
                // Can't compare
                return false;
            }

            // Auto exposure
            if (collection.All(i => ((HDRPreviewViewModel)i).ExifData.ExposureBiasValue == preview.ExifData.ExposureBiasValue &&
                                    ((HDRPreviewViewModel)i).ExifData.ISOSpeedRatings == preview.ExifData.ISOSpeedRatings))
            {
                // Compare EV from default value
                if (collection.Any(i => ((HDRPreviewViewModel)i).ExifData.CalcEV() == preview.ExifData.CalcEV()))
                {
                    // Every entry shares this bias and ISO, so only the EV from CalcEV can tell
                    // the frames apart; an equal EV counts as a duplicate exposure.
                    return false;
                }
            }
            // Manual ISO
            else if (collection.Any(i => ((HDRPreviewViewModel)i).ExifData.ExposureBiasValue == preview.ExifData.ExposureBiasValue &&
                                         ((HDRPreviewViewModel)i).ExifData.ISOSpeedRatings == preview.ExifData.ISOSpeedRatings))
            {
                // Bias or ISO already vary across the bracket, so a preview that repeats an
                // existing bias and ISO pair is treated as a duplicate.
                return false;
            }

            // Check resolution
            if (item.Size != preview.Size)
            {
                return false;
            }

            // Check to different ext
            if (item.FileInfo.Extension != preview.FileInfo.Extension)
            {
                return false;
            }

            // Check exif compatibility
            if (item.ExifData.ExposureProgram != preview.ExifData.ExposureProgram
                || item.ExifData.FocalLength != preview.ExifData.FocalLength
                || item.ExifData.Orientation != preview.ExifData.Orientation)
            {
                return false;
            }

            // Check time
            if (And(item.ExifData.ShutterSpeedValue, preview.ExifData.ShutterSpeedValue)
                && And(item.ExifData.ISOSpeedRatings, preview.ExifData.ISOSpeedRatings)
                && And(item.ExifData.ExposureBiasValue, preview.ExifData.ExposureBiasValue))
            {
                // Rejects only when shutter speed, ISO and bias are all present and equal to the
                // neighbour's; And treats a missing value as different.
                return false;
            }

            // Maximum step (it nonsense)
            var maximum = new System.TimeSpan(0, 0, 0, 15 + (int)System.Math.Floor(preview.ExifData.ExposureTime.GetValueOrDefault()),
                (int)(System.Math.Truncate(preview.ExifData.ExposureTime.GetValueOrDefault()) * 1000));

            // The allowed gap is 15 s plus the whole seconds of exposure, plus those whole seconds
            // again passed as milliseconds. ExposureTime 2.5 gives 17 s and 2000 ms, 19 s in all;
            // with no exposure time the gap is 15 s. When the preview is the earliest, item is the
            // later neighbour, so the difference is negative and this check never rejects.
            if (preview.Timestamp - item.Timestamp > maximum)
            {
                return false;
            }

            // finding a place to last inserting
            var nextItem = collection.FirstOrDefault(i => ((HDRPreviewViewModel)i).Timestamp >= preview.Timestamp);
            // Unlike ManualAdd, this inserts before an entry with an equal Timestamp.
            int index = nextItem == null ? collection.Count : collection.IndexOf(nextItem);
            AddPreview(collection, preview, index);

            return true;
        }

        /// <summary>
        /// WPF-bound ObservableCollections are changed on the UI thread, and Invoke blocks until
        /// the change is done. A negative index appends.
        /// </summary>
        private void AddPreview(ObservableCollection<PreviewViewModel> collection, HDRPreviewViewModel preview, int index = -1)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (index < 0)
                {
                    collection.Add(preview);
                }
                else
                {
                    collection.Insert(index, preview);
                }
            });
        }

        /// <summary>
        /// True only when both values exist and are equal.
        /// </summary>
        private bool And(double? first, double? second)
        {
            if (first.HasValue && second.HasValue)
            {
                return first.GetValueOrDefault() == second.GetValueOrDefault();
            }

            return false;
        }
    }
}
