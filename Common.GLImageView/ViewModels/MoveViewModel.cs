/*
 * Handles mouse panning and zooming of an image through a MoveModel. A double click switches
 * between fit and image-size zoom around the clicked point. A single press, only in image-size
 * zoom and only when the model allows moving, captures the mouse and starts tracking. Each later
 * move passes the offset since the previous position to the model and raises StartMoveImage, and a
 * release ends capture and raises StopMoveImage. The mouse wheel zooms toward the pointer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.MVVM;
using Common.GLImageView.Models;
using Common.ImageView.Interfaces;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.GLImageView.ViewModels
{
    public class MoveViewModel : ObservableItem
    {
        #region Fields
        private MoveModel _moveModel;
        /// <summary>
        /// Last pointer position relative to the source control. It is set on press and updated
        /// after each move, so MoveImage receives only the step since the previous event.
        /// </summary>
        private Point _mousePosition;
        /// <summary>
        /// True from a press that captured the mouse until the next release handled in image-size
        /// mode. Move does nothing while it is false.
        /// </summary>
        private bool _isImageMoving;
        /// <summary>
        /// StartMoveImage is raised on every drag step and before a double-click zoom.
        /// StopMoveImage is raised after that zoom and when a captured drag is released.
        /// </summary>
        public Action StartMoveImage;
        public Action StopMoveImage;
        #endregion

        #region Constructors

        public MoveViewModel()
        {
            Init();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Both arguments are dereferenced without checks. The starting zoom mode is applied only
        /// when the settings give one.
        /// </summary>
        public void LoadControlSettings(IControlSettings controlSettings, IImageDocument document)
        {
            _moveModel.LoadModel(document.ImageStorage.ImageState);
            if (controlSettings.StartZoomMode.HasValue)
                _moveModel.ZoomModeChange(controlSettings.StartZoomMode.Value);
        }

        public void ResetControlSettings()
        {
            _moveModel.UnloadModel();
        }

        #endregion

        #region Private Methods

        private void Init()
        {
            _moveModel = new MoveModel();
        }

        /// <summary>
        /// The position is recorded before the double-click check, so a double-click zoom is
        /// anchored at the clicked point.
        /// </summary>
        public void StartMove(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
        {
            var control = args.Source as Control;
            _mousePosition = args.GetPosition(control);
            if (args.ClickCount == 2)
            {
                // The zoom change is bracketed by start and stop notifications, so listeners see
                // it the same way as a short move.
                RaiseStartMoveImage();
                RaiseZoomModeChangeEvent(zoomMode, _mousePosition);
                RaiseStopMoveImage();
                return;
            }
            // Dragging is allowed only in image-size zoom and when the model reports the image can
            // move. In every other case the press ends here.
            if (zoomMode != ZoomModeEnum.ZoomOfImageSize || !_moveModel.IsCanMoveImage())
                return;

            if (control != null && control.CaptureMouse())
                _isImageMoving = true;
        }

        /// <summary>
        /// Releases in other zoom modes are ignored. StopMoveImage fires only if this control still
        /// holds the capture, so a press that never captured raises nothing.
        /// </summary>
        public void StopMove(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
        {
            if (zoomMode != ZoomModeEnum.ZoomOfImageSize)
                return;

            var control = args.Source as Control;
            if (control != null)
            {
                _isImageMoving = false;
                if (control.IsMouseCaptured)
                {
                    control.ReleaseMouseCapture();
                    RaiseStopMoveImage();
                }
            }
        }

        /// <summary>
        /// Example: a press at (100,50) followed by a move to (110,45) passes the offset (10,-5) to
        /// MoveImage, and the next move is measured from (110,45).
        /// </summary>
        public void Move(Point currentImagePosition, MouseEventArgs args)
        {
            if (!_isImageMoving)
                return;
            var imageControl = args.Source as Control;
            if (imageControl == null)
                return;
            var currentPosition = args.GetPosition(imageControl);
            _moveModel.MoveImage(currentPosition - _mousePosition, currentImagePosition);
            _mousePosition = currentPosition;
            RaiseStartMoveImage();
        }

        /// <summary>
        /// The raw wheel Delta goes to the model, positive for scrolling away from the user. The
        /// pointer position is taken relative to the control.
        /// </summary>
        public void ZoomToPoint(MouseWheelEventArgs args)
        {
            var imageControl = args.Source as Control;
            if (imageControl == null)
                return;
            var currentPosition = args.GetPosition(imageControl);
            _moveModel.ZoomScaleToPointChange(args.Delta, currentPosition);
        }

        /// <summary>
        /// Fit switches to image-size zoom anchored at the point, while image-size switches back to
        /// Fit without a point. Any other mode is left unchanged.
        /// </summary>
        private void RaiseZoomModeChangeEvent(ZoomModeEnum zoomMode, Point newPosition)
        {
            switch (zoomMode)
            {
                case ZoomModeEnum.Fit:
                    _moveModel.ZoomToPointWithZoomModeChange(ZoomModeEnum.ZoomOfImageSize, newPosition);
                    break;
                case ZoomModeEnum.ZoomOfImageSize:
                    _moveModel.ZoomModeChange(ZoomModeEnum.Fit);
                    break;
            }
        }

        private void RaiseStartMoveImage()
        {
            StartMoveImage?.Invoke();
        }

        private void RaiseStopMoveImage()
        {
            StopMoveImage?.Invoke();
        }
        #endregion
    }
}
