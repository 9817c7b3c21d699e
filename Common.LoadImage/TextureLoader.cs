/*
 * Loads one image file into a MiplImage through the core image loader, bracketed by show-progress
 * and hide-progress events on the shared aggregator. Each LoadImage call builds a fresh core
 * loader, shows a translated message, stores the result in Image, and reports any exception in a
 * message box.
 */
using System;
using System.Windows;
using CyraTo;
using Prism.Events;

using Common.Infrastructure.DataModels;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;

using static Common.Localizer.Helpers.TranslatorExtension;

namespace Common.LoadImage.Models
{
    public class TextureLoader
    {
        #region Properties

        public MiplImage Image { get; set; }

        #endregion

        #region Member Variable

        protected readonly IEventAggregator _eventAggregator;
        private Common.Core.Models.Image.ImageLoader _imageLoader;

        #endregion

        #region Constructor and Destructor

        public TextureLoader()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        #endregion

        #region Public Method

        public void LoadImage(string pathToFile, bool isRawDevelopApply, bool isAddImageLayer = false)
        {
            // Each call builds a new core loader, replacing the previous one.
            _imageLoader = new Common.Core.Models.Image.ImageLoader(pathToFile, isRawDevelopApply, false, false);

            try
            {
                // isAddImageLayer only picks the message text; the load itself is the same either
                // way.
                string processMessage = isAddImageLayer ? "Adding New Image Layer...".Translate() : "Adding Texture...".Translate();
                RaiseShowProgress(processMessage);

                _imageLoader.LoadImage();
                // Image is replaced only on success. After an exception it keeps its earlier
                // value, or null if no load has succeeded.
                Image = _imageLoader.Image;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            finally
            {
                // This runs even after an error, so the progress shown above is hidden.
                RaiseHideProgress();
            }
        }

        #endregion

        #region Method

        private void RaiseShowProgress(string message)
        {
            _eventAggregator.GetEvent<ShowProgress>().Publish(new ProgressInfo(message, false));
        }

        private void RaiseHideProgress()
        {
            _eventAggregator.GetEvent<HideProgress>().Publish();
        }

        #endregion
    }
}
