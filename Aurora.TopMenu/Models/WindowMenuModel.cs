/*
 * Maximizes or minimizes the application's main window, and relays the file name of each document
 * announced by NewDocumentCreated through FileNameChanged. A null document is reported as an empty
 * string.
 */
using System;
using System.Windows;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Aurora.TopMenu.Models
{
    public class WindowMenuModel
    {
        #region Fields

        protected readonly IEventAggregator _eventAggregator;

        #endregion

        #region Events

        /// <summary>
        /// Delegate field carrying the file name; assigning with = replaces any earlier listener.
        /// </summary>
        public Action<string> FileNameChanged;

        #endregion Events

        #region Constructors

        public WindowMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        #endregion Constructors

        #region Zoom / Minimize

        public void Zoom()
        {
            // Acts on Application.Current.MainWindow, so this must run on the WPF UI thread.
            Application.Current.MainWindow.WindowState = WindowState.Maximized;
        }

        public void Minimize()
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        #endregion Zoom / Minimize

        private void Init()
        {
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated);
        }

        private void OnNewDocumentCreated(IImageDocument document)
        {
            // A null document is still reported, as string.Empty, rather than being skipped.
            if (document == null)
            {
                RaiseFileNameChanged(string.Empty);
                return;
            }

            // The name comes from the document's image info, not from a path supplied by the
            // event.
            RaiseFileNameChanged(document.ImageStorage.ImageInfo.FileName);
        }

        private void RaiseFileNameChanged(string fileName)
        {
            FileNameChanged?.Invoke(fileName);
        }
    }
}
