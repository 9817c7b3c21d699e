using System.Collections.Generic;
using Common.BatchProcessing.ViewModels;
using Common.Core.Interfaces.Filters;

namespace Common.BatchProcessing.DataModels
{
    /// <summary>
    /// Data handed from page to page of the batch processing window
    /// </summary>
    public class BatchData
    {
        /// <summary>
        /// Image groups to process; a single image is a group of its own
        /// </summary>
        public IEnumerable<BracketViewModel> Brackets { get; set; }

        /// <summary>
        /// How the loaded images are grouped
        /// </summary>
        public BracketSettings BracketSettings { get; set; }

        /// <summary>
        /// Export, naming, HDR, preset, resize and sharpen settings
        /// </summary>
        public BatchSettings Settings { get; set; }

        /// <summary>
        /// Preset applied to every image, null for none
        /// </summary>
        public IFiltersGroupDTO Preset { get; set; }
    }
}
