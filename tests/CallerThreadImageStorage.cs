/*
 * Wraps another IImageStorage, passing each of its nine properties and four image-info and size
 * methods straight through to it. The six change events belong to the wrapper itself. Each
 * On…Changed method raises the matching wrapper event synchronously on the calling thread, with no
 * dispatcher involved. Handlers must therefore attach to the wrapper, since its raise methods do
 * not touch the wrapped storage's events.
 */
using System;
using System.Drawing;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Models.FlipRotate;

namespace Tests
{
    /// <summary>
    /// Test helper: the document's image storage as the program makes it, but raising its change
    /// events on the caller's thread. The program's ImageStorage raises them through
    /// Application.Current.Dispatcher.Invoke(Action), which Mono's WindowsBase lacks; every other
    /// member is the program's own.
    /// </summary>
    internal sealed class CallerThreadImageStorage : IImageStorage
    {
        /// <summary>
        /// The wrapped storage holds all image state; the wrapper adds only its events.
        /// </summary>
        private readonly IImageStorage _storage;

        public CallerThreadImageStorage(IImageStorage storage)
        {
            // The constructor does no null check, so a null storage fails at the first member that
            // reaches through to it.
            _storage = storage;
        }

        public ImageVary ImageOriginal { get => _storage.ImageOriginal; set => _storage.ImageOriginal = value; }
        public ImageVary ImageCurrent { get => _storage.ImageCurrent; set => _storage.ImageCurrent = value; }
        public ImageVary ImageOriginalZoom { get => _storage.ImageOriginalZoom; set => _storage.ImageOriginalZoom = value; }
        public ImageVary ImageCurrentZoom { get => _storage.ImageCurrentZoom; set => _storage.ImageCurrentZoom = value; }
        public HistogramImages HistogramImages { get => _storage.HistogramImages; set => _storage.HistogramImages = value; }
        public ICropAdjustment CropAdjustment { get => _storage.CropAdjustment; set => _storage.CropAdjustment = value; }
        public IImageState ImageState { get => _storage.ImageState; set => _storage.ImageState = value; }
        public ImageInfo ImageInfo { get => _storage.ImageInfo; set => _storage.ImageInfo = value; }
        public FlipRotateInfo FlipRotateInfo { get => _storage.FlipRotateInfo; set => _storage.FlipRotateInfo = value; }

        /// <summary>
        /// These events are fields of the wrapper, separate from the wrapped storage's events.
        /// Handlers added here hear only raises made through this wrapper's On…Changed methods.
        /// </summary>
        public event Action<ImageVary> ImageOriginalChanged;
        public event Action<ImageVary> ImageCurrentChanged;
        public event Action<ImageVary> ImageOriginalZoomChanged;
        public event Action<ImageVary> ImageCurrentZoomChanged;
        public event Action<ImageVary> ImageCurrentPartZoomChanged;
        public event Action<HistogramImages> HistogramImagesChanged;

        public ImageInfo GetImageInfo(ILayer layer) => _storage.GetImageInfo(layer);
        public void SetImageInfo(ImageInfo imageInfo) => _storage.SetImageInfo(imageInfo);
        public void SetImageSize(Size imageSize) => _storage.SetImageSize(imageSize);
        /// <summary>
        /// The null default is passed through unchanged to the wrapped storage.
        /// </summary>
        public void UpdateImageSize(FlipRotateInfo flipRotateInfo = null) => _storage.UpdateImageSize(flipRotateInfo);

        /// <summary>
        /// With no subscriber the null-conditional raise does nothing. Otherwise the handlers run
        /// in turn on the caller's thread before the method returns, and an exception in one skips
        /// the rest and reaches the caller.
        /// </summary>
        public void OnImageOriginalChanged(ImageVary imageVary) => ImageOriginalChanged?.Invoke(imageVary);
        public void OnImageCurrentChanged(ImageVary imageVary) => ImageCurrentChanged?.Invoke(imageVary);
        public void OnImageOriginalZoomChanged(ImageVary imageVary) => ImageOriginalZoomChanged?.Invoke(imageVary);
        public void OnImageCurrentZoomChanged(ImageVary imageVary) => ImageCurrentZoomChanged?.Invoke(imageVary);
        public void OnImageCurrentPartZoomChanged(ImageVary imageVary) => ImageCurrentPartZoomChanged?.Invoke(imageVary);
        public void OnHistogramImagesChanged(HistogramImages histogramImages) => HistogramImagesChanged?.Invoke(histogramImages);
    }
}
