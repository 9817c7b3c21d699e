/*
 * Forwards brush events (start, drawing, moving, stop) to callbacks taken from control settings.
 * LoadModel must run before the Raise methods, since it supplies the callbacks, the coordinate
 * system and the image state used for point conversion. With the Image coordinate system, each
 * point is converted by the image state before its callback runs; otherwise it passes through
 * unchanged.
 */
using Common.Core.Interfaces;
using Common.ImageView.Enums;
using Common.ImageView.Interfaces;
using System;
using System.Windows;

namespace Common.GLImageView.Models {
    public class BrushModel {
        IImageState _imageState;
        Action<Point> StartDraw;
        Action<Point> Drawing;
        Action<Point> Moving;
        Action StopDraw;
        CoordinateSystemEnum CoordinateSystem;

        public void LoadModel(IControlSettings controlSettings, IImageState imageState) {
            _imageState = imageState;
            StartDraw = controlSettings.StartDraw;
            Drawing = controlSettings.Drawing;
            Moving = controlSettings.Moving;
            StopDraw = controlSettings.StopDraw;
            CoordinateSystem = controlSettings.CoordinateSystem;
        }

        /// <summary>
        /// Clears only the callbacks, so later Raise calls invoke nothing; the image state and
        /// coordinate system stay as loaded.
        /// </summary>
        public void UnloadModel() {
            StartDraw = null;
            Drawing = null;
            Moving = null;
            StopDraw = null;
        }

        public void RaiseStopDraw() {
            StopDraw?.Invoke();
        }

        public void RaiseDrawing(Point point) {
            // The image state is read only in the Image case, where it converts the point before
            // the callback sees it.
            if (CoordinateSystem == CoordinateSystemEnum.Image) {
                Point _point = _imageState.GetImagePoint(point);
                Drawing?.Invoke(_point);
            } else {
                Drawing?.Invoke(point);
            }
        }

        public void RaiseMoving(Point point) {
            if (CoordinateSystem == CoordinateSystemEnum.Image) {
                Point _point = _imageState.GetImagePoint(point);
                Moving?.Invoke(_point);
            } else {
                Moving?.Invoke(point);
            }
        }

        public void RaiseStartDraw(Point point) {
            if (CoordinateSystem == CoordinateSystemEnum.Image) {
                Point _point = _imageState.GetImagePoint(point);
                StartDraw?.Invoke(_point);
            } else {
                StartDraw?.Invoke(point);
            }
        }
    }
}
