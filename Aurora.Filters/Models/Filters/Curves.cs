/*
 * Exposes curve data for the composite channel and the three colour channels as OptionalDataModel
 * values fetched by key. It also relays the document's histogram image updates to internal
 * listeners through HistogramImagesChanged.
 */
using System;
using Aurora.Filters.Models.Effects;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public class Curves : FilterModel
    {
        private IImageDocument _document;

        /// <summary>
        /// The document must be non-null, since its image storage is used at once. The subscription
        /// keeps this model reachable for as long as that storage is.
        /// </summary>
        public Curves(FiltersGroupModel preset, IFilterDTO filter, IImageDocument document)
            : base(preset, filter)
        {
            _document = document;
            document.ImageStorage.HistogramImagesChanged += ImageStorageOnHistogramImagesChanged;
        }

        public OptionalDataModel RGB => GetOptionalData("RGB");
        public OptionalDataModel Red => GetOptionalData("R");
        public OptionalDataModel Green => GetOptionalData("G");
        public OptionalDataModel Blue => GetOptionalData("B");

        private void ImageStorageOnHistogramImagesChanged(HistogramImages histogramImages)
        {
            HistogramImagesChanged?.Invoke(histogramImages);
        }

        /// <summary>
        /// Reads the storage's current images on each access rather than keeping the last value
        /// delivered by the event.
        /// </summary>
        public HistogramImages HistogramImages => _document.ImageStorage.HistogramImages;

        internal event Action<HistogramImages> HistogramImagesChanged;
    }
}
