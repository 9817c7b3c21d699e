using System;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;

namespace Common.Core.DataModels
{
    /// <summary>
    /// Options for merging a set of exposures into one HDR image; the batch subclass casts them to
    /// the engine's settings.
    /// </summary>
    public class HDRSettings
    {
        /// <summary>
        /// количество снимков.
        /// </summary>
        public int ImageNumber { get; set; }

        /// <summary>
        /// степень подавления двоения.
        /// </summary>
        public GhostReductionAmount Amount { get; set; }

        /// <summary>
        /// нужно ли убирать хроматические аберрации.
        /// </summary>
        public bool IsChromaticAberrationRemoval { get; set; }

        /// <summary>       
        /// нужно ли выравнивать снимки.
        /// </summary>
        public bool IsAlignment { get; set; }

        /// <summary>
        /// нужно ли подавлять шум.
        /// </summary>
        public bool IsDenoiseEnabled { get; set; }

        /// <summary>               
        /// нужно ли ghost reduction.        
        /// </summary>
        public bool IsGhostReduction { get; set; }
        
        /// <summary>
        /// HDR + Single
        /// </summary>
        public bool SingleImageHDR { get; set; }
    }
}
