/*
 * Wraps a native clone-and-stamp controller for one layer. It keeps a local copy of the brush
 * settings and passes stroke, clone-point, stamp-point and preview calls to the controller. It
 * also returns results as BitmapSource, MiplGLImage or MiplImage, either for a region or for the
 * whole image at low resolution. Apart from SetBrushSetting, every call dereferences the
 * controller directly, so the controller must be non-null.
 */
using CyraTo;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media.Imaging;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;

namespace Common.Core.MiplModels
{
    public class CloneAndStampControllerWrapper : IDisposable
    {
        #region private fields

        /// <summary>
        /// Native controller behind every call; only SetBrushSetting tolerates it being null.
        /// </summary>
        private MiplCloneAndStampController _controller;
        /// <summary>
        /// Local settings copy that GetBrushSetting reads; it stays in step with the controller
        /// only through SetBrushSetting.
        /// </summary>
        private BrushSettingWrapper _brushSetting;

        #endregion

        #region public properties

        public uint IdLayer { get; private set; }

        #endregion

        #region ctor
        /// <summary>
        /// Starts with default settings that are not sent to the controller.
        /// </summary>
        public CloneAndStampControllerWrapper(MiplCloneAndStampController controller, uint idLayer)
        {
            this._controller = controller;
            _brushSetting = new BrushSettingWrapper();
            this.IdLayer = idLayer;
        }

        /// <summary>
        /// Unlike the brush wrapper, this constructor stores the settings but does not send them to
        /// the controller. Only SetBrushSetting forwards settings.
        /// </summary>
        public CloneAndStampControllerWrapper(MiplCloneAndStampController controller, BrushSettingWrapper brushSetting, uint idLayer)
        {
            this._controller = controller;
            this._brushSetting = brushSetting;
            this.IdLayer = idLayer;
        } 
        #endregion

        /// <summary>
        /// No null check here, so the controller must be non-null.
        /// </summary>
        public void Dispose()
        {
            this._controller.Dispose();
        }

        #region Setting
        /// <summary>
        /// Copies only Opacity, Radius and Softness into a new object, so edits to the result do
        /// not reach the stored settings.
        /// </summary>
        public BrushSettingWrapper GetBrushSetting()
        {
            return new BrushSettingWrapper
            {
                Opacity = this._brushSetting.Opacity,
                Radius = this._brushSetting.Radius,
                Softness = this._brushSetting.Softness
            };
        }
        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            this._brushSetting = brushSetting;
            // The stored copy changes even when the controller is null.
            this._controller?.SetBrushSettings(brushSetting);
        }
        public void SetBrushMode(BrushModeEnum brushMode)
        {
            this._controller.SetBrushMode(brushMode);
        }
        public void StartStroke()
        {
            this._controller.StartStroke();
        }
        public void FinishStroke()
        {
            this._controller.FinishStroke();
        }
        public void Stroke(Point point)
        {
            this._controller.Stroke(point);
        }
        public void CancelStroke()
        {
            this._controller.CancelStroke();
        }
        public Point GetClonePoint()
        {
            return this._controller.GetClonePoint();
        }
        public void SetClonePoint(Point clonePoint)
        {
            this._controller.SetClonePoint(clonePoint);
        }
        public Point GetStampPoint()
        {
            return this._controller.GetStampPoint();
        }
        public void SetStampPoint(Point stampPoint)
        {
            this._controller.SetStampPoint(stampPoint);
        }
        public Rectangle GetWorkingImageUpdateRect()
        {
            return this._controller.GetWorkingImageUpdateRect();
        }
        public Rectangle GetPreviewUpdateRect()
        {
            return this._controller.GetPreviewUpdateRect();
        }
        public void Preview(Point point)
        {
            this._controller.Preview(point);
        }
        public void CancelPreview()
        {
            this._controller.CancelPreview();
        }
        /// <summary>
        /// Passes the region of interest, the output size and the final rectangle unchanged to the
        /// controller; this wrapper does not check them.
        /// </summary>
        public BitmapSource GetLastResult(Rectangle roi, Size size, Rectangle finalRect)
        {
            return this._controller.GetLastResult(roi, size, finalRect);
        }
        public BitmapSource GetFullResultLowRes()
        {
            return this._controller.GetFullResultLowRes();
        }
        public BitmapSource GetPreview()
        {
            return this._controller.GetPreview();
        }
        /// <summary>
        /// The GL variants mirror the BitmapSource getters above but return MiplGLImage.
        /// </summary>
        public MiplGLImage GetLastGLResult(Rectangle roi, Size size, Rectangle finalRect)
        {
            return this._controller.GetLastGLResult(roi, size, finalRect);
        }
        public MiplGLImage GetFullGLResultLowRes()
        {
            return this._controller.GetFullGLResultLowRes();
        }
        public MiplGLImage GetGLPreview()
        {
            return this._controller.GetGLPreview();
        }
        public MiplImage GetFullResult()
        {
            return this._controller.GetFullResult();
        }
        /// <summary>
        /// A rectangle with an empty size is returned as it is, without calling the controller.
        /// System.Drawing's Size.IsEmpty is true only when both width and height are 0. For
        /// example, (10,20,0,0) comes back unchanged, while (5,5,0,10) is still passed to the
        /// controller.
        /// </summary>
        public Rectangle GeVisualUpdateRect(Rectangle rect,Size size)
        {
            if (rect.Size.IsEmpty)
            {
                return rect;
            }
            else
            {
                return this._controller.GeVisualUpdateRect(rect, size);
            }
        }
        #endregion
    }
}
