/*
 * Translates mouse input over an image control into brush calls on a BrushModel. A press captures
 * the mouse on the event source and keeps the Image element found under the source's parent Grid.
 * While that element is held, mouse moves are reported as drawing positions relative to it, and a
 * release clears it and ends the stroke. Outside a stroke, Enter and Leave set and clear a second
 * element, so moves are reported as plain pointer motion instead.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Core.Interfaces;
using Common.GLImageView.Models;
using Common.ImageView.Interfaces;
using Common.Infrastructure.Enums;
using Common.MVVM;
using Common.MVVM.Helper;

namespace Common.GLImageView.ViewModels
{
    public class BrushViewModel : ObservableItem
    {
        #region Fields

        BrushModel _brushModel;
        /// <summary>
        /// Image element the active stroke is measured against. It is non-null only between a
        /// successful StartBrush and the next StopBrush, and MoveMouse checks it before
        /// _moveElement.
        /// </summary>
        FrameworkElement _zoomElement;
        /// <summary>
        /// Image element under the pointer, set by Enter and cleared by Leave. It is used only when
        /// no stroke is active.
        /// </summary>
        FrameworkElement _moveElement;
        public System.Action StartMoveImage;
        public System.Action StopMoveImage;
        #endregion

        #region Constructors

        public BrushViewModel()
        {
            Init();
        }

        #endregion

        #region Public Methods

        public void LoadControlSettings(IControlSettings controlSettings, IImageState imageState)
        {
            _brushModel.LoadModel(controlSettings, imageState);
        }

        public void ResetControlSettings()
        {
            _brushModel.UnloadModel();
        }

        #endregion

        #region Private Methods

        private void Init()
        {
            _brushModel = new BrushModel();
        }

        /// <summary>
        /// Returns without starting a stroke in four cases: a double click, a source that is not a
        /// Control, no Image element found, or an element with zero ActualWidth or ActualHeight. So
        /// a stroke starts only against an element that has a laid-out size.
        /// </summary>
        public void StartBrush(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
        {
            if (args.ClickCount == 2)
                return;

            var mainGrid = args.Source as Control;
            if (mainGrid == null)
                return;
            var zoomElement = GetZoomElement(mainGrid);
            if (zoomElement == null || zoomElement.ActualHeight == 0 || zoomElement.ActualWidth == 0)
                return;
            // Stroke state is recorded only if CaptureMouse succeeds, so later move and release
            // events keep reaching this control even after the pointer leaves it.
            if (zoomElement != null && mainGrid.CaptureMouse())
            {
                _zoomElement = zoomElement;
                var mousePosition = args.GetPosition(_zoomElement);
                _brushModel.RaiseStartDraw(mousePosition);
            }
        }

        /// <summary>
        /// Acts only while a stroke is active. Clearing _zoomElement before RaiseStopDraw makes a
        /// second release do nothing.
        /// </summary>
        public void StopBrush(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
        {
            var mainGrid = args.Source as Control;
            if (_zoomElement != null && mainGrid != null)
            {
                mainGrid.ReleaseMouseCapture();
                _zoomElement = null;
                _brushModel.RaiseStopDraw();
            }
        }

        /// <summary>
        /// GetPosition returns coordinates relative to the given element's top-left corner, so
        /// drawing and moving positions are both in image-element space.
        /// </summary>
        public void MoveMouse(Point currentImagePosition, MouseEventArgs args)
        {
            if (_zoomElement != null)
            {
                var mousePosition = args.GetPosition(_zoomElement);
                _brushModel.RaiseDrawing(mousePosition);
            }
            else if (_moveElement != null)
            {
                var currentPosition = args.GetPosition(_moveElement);
                _brushModel.RaiseMoving(currentPosition);
            }
        }

        /// <summary>
        /// событие когда мышь заходит на изображение
        /// </summary>
        public void Enter(Point currentImagePosition, MouseEventArgs args)
        {
            var mainGrid = args.Source as Control;
            if (mainGrid == null)
                return;

            // If no Image element is found this stores null, and later moves outside a stroke are
            // not reported.
            _moveElement = GetZoomElement(mainGrid);
        }

        public void Leave(Point currentImagePosition, MouseEventArgs args)
        {
            _moveElement = null;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The parent is cast with as, so a parent that is not a Grid passes null to
        /// UIHelper.FindChild.
        /// </summary>
        private FrameworkElement GetZoomElement(Control mainGrid)
        {
            if (mainGrid == null)
                return null;
            var parent = mainGrid.Parent as Grid;
            return UIHelper.FindChild<System.Windows.Controls.Image>(parent);
        }

        #endregion
    }
}
