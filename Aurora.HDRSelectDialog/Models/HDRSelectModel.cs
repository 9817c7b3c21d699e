/*
 * Backs the HDR selection screen. It reads the bracketed image paths from the shared document
 * container, sorts them by EV and turns them into HDRImage entries. It later fills in their
 * thumbnail previews and finally hands the paths and merge options to the container to create the
 * image. GetImagesInfo must run before GetImagesNames, because it caches the entries in _hdrImages
 * and writes the sorted paths back to the current document. Leaving the screen goes through
 * Cancel. Cancel is also called when RAW files are loaded without HDR permission, followed by a
 * NotificationRequired message.
 */
namespace Aurora.HDRSelectDialog.Models
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Common.Core.DataModels;
    using Common.Core.MiplModels;
    using Common.Core.Models.Image;
    using Common.Infrastructure.Common;
    using Common.Infrastructure.Enums;
    using Common.Infrastructure.Logics;
    using Common.Localizer.Helpers;
    using Common.Plugin;
    using Core.Documents;
    using Core.Models.Settings;
    using DataModels;
    using CyraTo;
    using Prism.Events;


    internal class HDRSelectModel
    {
        protected readonly IEventAggregator _eventAggregator;
        protected readonly IPluginManager _pluginManager;


        /// <summary>
        /// Entries cached by GetImagesInfo; GetImagesNames and RemoveImageFromHDRImages work on
        /// this list, which starts empty from Init.
        /// </summary>
        private List<HDRImage> _hdrImages;
        private ImageResizing _resizer;

        #region Properties

        /// <summary>
        /// Raised from LoadImagesPreviews on whatever thread called it, so a subscriber that shows
        /// UI must marshal to the dispatcher itself.
        /// </summary>
        public Action<Common.MVVM.DataModels.MessageBoxInfo> NotificationRequired;
        /// <summary>
        /// Raised by Cancel in plugin mode instead of navigating, leaving the subscriber to close
        /// the application.
        /// </summary>
        public Action ApplicationClosing;

        /// <summary>
        /// Preview area bounds in pixels; together with the per-row limit and margin below they
        /// feed the layout math in GetPreviewSize.
        /// </summary>
        private int _previewMaxWidth
        {
            get
            {
                return 660;
            }
        }
        private int _previewMaxHeight
        {
            get
            {
                return 350;
            }
        }
        private int _imagesMaxInRow
        {
            get
            {
                return 4;
            }
        }
        private int _imagesInnerMargin
        {
            get
            {
                return 6;
            }
        }
        public Size PreviewMaxSize
        {
            get
            {
                return new Size(this._previewMaxWidth, this._previewMaxHeight);
            }
        }
        /// <summary>
        /// Set by LoadImagesPreviews to twice the single-image preview width with a height of -1;
        /// it stays default until then.
        /// </summary>
        public Size PreviewSize
        {
            get;
            private set;
        }


        public bool IsRawLoaded { get; private set; }
        #endregion
        
        public HDRSelectModel()
        {
            this._eventAggregator = EventContainer.EventInstance.EventAggregator;
            this._pluginManager = PluginManager.Instance;
            this._resizer = new ImageResizing();
            this.Init();
        }

        #region Public methods
        /// <summary>
        /// Plugin mode hands closing to ApplicationClosing. Otherwise the view goes back to the
        /// previous module when the current document already has a path, or to the main view when
        /// it has none.
        /// </summary>
        public void Cancel()
        {
            if (this._pluginManager.IsPluginMode)
            {
                this.ApplicationClosing?.Invoke();
                return;
            }

            if (!string.IsNullOrEmpty(AuroraImageDocumentContainer.Instance.CurrentImageDocument.ImagePath))
            {
                NavigationManager.Instance.NavigateToPreviousModule();
            }
            else
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.MainView);
            }
        }

        /// <summary>
        /// Reads the EV-tagged paths from the document rather than from _hdrImages and passes them,
        /// with the converted settings, to CreateImage.
        /// </summary>
        public void Create(HDRSettings settings)
        {
            var paths = AuroraImageDocumentContainer.Instance.GetImagesWithEV();
            AuroraImageDocumentContainer.Instance.CreateImage(paths, this.CreateMiplSettings(settings));
        }

        /// <summary>
        /// Returns one unloaded HDRImage per path, in EV order, and stores that sorted mapping on
        /// the current document. Cancellation is checked before and after each entry; a cancelled
        /// call throws OperationCanceledException and leaves _hdrImages unchanged.
        /// </summary>
        public IEnumerable<HDRImage> GetImagesInfo(CancellationToken token)
        {
            var paths = HdrWrapper.SortPathsByEV(AuroraImageDocumentContainer.Instance.GetImagesToLoad().ToList());
            AuroraImageDocumentContainer.Instance.CurrentImageDocument.ImagePathsWithEV = paths;
            var hdrImages = new List<HDRImage>();
            token.ThrowIfCancellationRequested();
            foreach (var imagePath in paths)
            {
                var image = new HDRImage()
                {
                    Image = null,
                    Path = imagePath.Key,
                    EV = this.GetEV(imagePath.Value),
                    IsLoaded = false
                };
                hdrImages.Add(image);
                token.ThrowIfCancellationRequested();
            }

            this._hdrImages = hdrImages;
            return _hdrImages;
        }

        /// <summary>
        /// Loads thumbnails one at a time into the given entries, updating them in place. If
        /// GetPreviewSize(1) gives a width of 654, thumbnails are requested 1308 wide, with the -1
        /// height passed through as is.
        /// </summary>
        public void LoadImagesPreviews(ref IEnumerable<HDRImage> imagesToLoad, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            PreviewSize = new Size(GetPreviewSize(1).Width * 2, -1);
            var imagesSize =AuroraImageDocumentContainer.Instance.GetImagesToLoadSize();
         
            var isRaw = false;
            foreach (var image in imagesToLoad)
            {
                var thumbnailLoader = new ThumbnailLoader(image.Path, PreviewSize, ImageOpenFlagWrapper.OPEN_HDR_SKIP_DENOISE | ImageOpenFlagWrapper.OPEN_HDR_RAW | ImageOpenFlagWrapper.OPEN_HDR_ORIENT);
                
                thumbnailLoader.LoadImage();
                var bitmapSource = thumbnailLoader.GetImage();
                image.Image = bitmapSource;
                image.IsLoaded = true;
                // One RAW thumbnail is enough to mark the whole set as RAW.
                if (thumbnailLoader.IsRaw)
                {
                    isRaw = true;
                }
                token.ThrowIfCancellationRequested();
            }
            IsRawLoaded = isRaw;
            var isHDRPermission = ApplicationHelper.Instance.IsEnabled(PermissionEnum.HDR);
            // RAW input without HDR permission leaves the screen first, then raises
            // NotificationRequired with the translated text and an empty caption.
            if (!isHDRPermission && isRaw)
            {
                Cancel();
                var message = "The photo you are trying to open is a RAW file, which is supported in Aurora HDR 2018 only.".Translate();
                RaiseNotificationRequired(new Common.MVVM.DataModels.MessageBoxInfo(message, ""));
            }
        }

        /// <summary>
        /// Waits synchronously on the asynchronous path check; a failed check leaves the screen
        /// through Cancel before false is returned.
        /// </summary>
        public bool StartLoad()
        {
            var isLoaded = AuroraImageDocumentContainer.Instance.CheckImagesPath().Result;
            if (!isLoaded)
            {
                this.Cancel();
            }
            return isLoaded;
        }

        public bool GetIsMultiImages()
        {
            return AuroraImageDocumentContainer.Instance.GetIsMultiImages();
        }

        public IEnumerable<string> GetImagesToLoad()
        {
            return AuroraImageDocumentContainer.Instance.GetImagesToLoad();
        }

        /// <summary>
        /// Builds display labels from the cached entries. For example, a path ending in IMG_01.tif
        /// with EV -2 gives "IMG_01 (EV -2.0)".
        /// </summary>
        public IEnumerable<string> GetImagesNames()
        {
            var names = new List<string>();
            this._hdrImages.ToList().ForEach((x) =>
            {
                names.Add(Path.GetFileNameWithoutExtension(x.Path) + " (" + x.EV + ")");
            });
            return names;
        }

        /// <summary>
        /// Drops the entry from the cache when present, and asks the container to remove its path
        /// from the document in either case.
        /// </summary>
        public void RemoveImageFromHDRImages(HDRImage image)
        {
            if (this._hdrImages.Contains(image))
            {
                this._hdrImages.Remove(image);
            }
            AuroraImageDocumentContainer.Instance.RemoveImagePathFromDocument(image.Path);

        }

        /// <summary>
        /// Splits the preview width among up to four images per row, each taking a 6 pixel margin,
        /// then lets the resizer fit the source size into that width and the 350 pixel height. For
        /// 3 images, (660 - 3*6) / 3 = 214; for 6 images the row is capped at 4, giving (660 - 24)
        /// / 4 = 159.
        /// </summary>
        public Size GetPreviewSize(int imagesCount)
        {
            var originalSize = AuroraImageDocumentContainer.Instance.GetImagesToLoadSize();
            var imagesCountInRow = Math.Min(imagesCount, this._imagesMaxInRow);
            var maxWidth = (int)Math.Floor((double)(this._previewMaxWidth - imagesCountInRow * this._imagesInnerMargin) / imagesCountInRow);
            var size = this._resizer.GetMaxImageSize(originalSize, maxWidth, this._previewMaxHeight);

            return size;
        }
        #endregion

        #region Private methods
        private void Init()
        {
            this._hdrImages = new List<HDRImage>();
        }

        /// <summary>
        /// Uses one decimal in the current culture, so 2f gives "EV 2.0" and -0.66f gives "EV
        /// -0.7".
        /// </summary>
        private string GetEV(float ev)
        {
            return "EV " + ev.ToString("0.0");
        }

        private void RaiseNotificationRequired(Common.MVVM.DataModels.MessageBoxInfo messageBoxInfo)
        {
            this.NotificationRequired?.Invoke(messageBoxInfo);
        }


        /// <summary>
        /// Cancel always starts false, and the ghost-reduction amount enum is passed as its integer
        /// value.
        /// </summary>
        private HDRSettingWrapper CreateMiplSettings(HDRSettings settings)
        {
            return new HDRSettingWrapper
               {
                Alignment = settings.IsAlignment,
                Cancel = false,
                ChromaticAberrations = settings.IsChromaticAberrationRemoval,
                Deghost = settings.IsGhostReduction,
                DeghostAmount = (int)settings.Amount,
                DeghostReferenceImageIndex = settings.ImageNumber,
                Denoise = settings.IsDenoiseEnabled,
                SingleImageHDR = settings.SingleImageHDR
            };
        }
        #endregion
    }
}
