/*
 * Drives a clone-and-stamp brush through a single native controller and turns its output into
 * render results for the processing pipeline. CreateMiplCloneAndStampController must run first.
 * Until then, and again after ResetCloneAndStampBrush, every brush call silently does nothing and
 * every getter returns null, because each one first checks the controller field for null. Stroke
 * calls take the controller through start, stroke points, and finish or cancel, with previews
 * drawn between them. Render asks the controller which area changed, then packs the last result
 * and the current preview into one RenderResult raised through the base class's start and finish
 * events.
 */
using Common.Infrastructure.Models.FlipRotate;
using CyraTo;
using System.Drawing;
using Point = System.Windows.Point;

using Common.Core.DataModels;
using Common.Core.Managers;
using Common.Core.MiplModels;
using Common.Core.Operations;
using Common.Infrastructure.Enums;

namespace Common.Core.Processing
{
    public class ProcessingCloneAndStamp : Processing
    {
        /// <summary>
        /// The controller is owned by this instance: CreateMiplCloneAndStampController creates it
        /// and ResetCloneAndStampBrush disposes and clears it. Null means no brush session is
        /// active.
        /// </summary>
        private CloneAndStampControllerWrapper _cloneAndStampController;

        /// <summary>
        /// The settings passed to the base carry a transparent color and two strings marked as not
        /// used. The image processor is attached right away, inside the constructor.
        /// </summary>
        public ProcessingCloneAndStamp(MiplImageProcessor miplProcessor, FlipRotateInfo flipRotateInfo)
            : base(ProcessingTypeEnum.CloneAndStamp, new ProcessingSettings(Color.Transparent, "not used", "not used"), flipRotateInfo)
        {
            SetMiplImageProcessor(miplProcessor);
        }

        public override void CreateMiplCloneAndStampController(uint idLayer)
        {
            // Call ResetCloneAndStampBrush first when a controller already exists, since only that
            // method disposes it.
            _cloneAndStampController = ProcessorWrapper.CreateCloneAndStampController(idLayer);
        }

        public override void SetCloneAndStampBrushSetting(BrushSettingWrapper brushSetting)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.SetBrushSetting(brushSetting);
        }

        public override void SetCloneAndStampBrushMode(BrushModeEnum brushMode)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.SetBrushMode(brushMode);
        }

        public override void SetClonePoint(Point point)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.SetClonePoint(point);
        }

        public override void SetStampPoint(Point point)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.SetStampPoint(point);
        }

        public override void StartCloneAndStampBrush()
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            // Start, Stroke and Finish each cancel the preview first, so a preview set by
            // PreviewCloneAndStamp does not outlive the next stroke call.
            _cloneAndStampController.CancelPreview();
            _cloneAndStampController.StartStroke();
        }

        public override void FinishCloneAndStampBrush()
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.CancelPreview();
            _cloneAndStampController.FinishStroke();
        }

        public override void CancelCloneAndStampBrush()
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            // Unlike start and finish, no CancelPreview call is made before the stroke is
            // cancelled.
            _cloneAndStampController.CancelStroke();
        }

        public override void StrokeCloneAndStamp(Point point)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.CancelPreview();
            _cloneAndStampController.Stroke(point);
        }

        public override void PreviewCloneAndStamp(Point point)
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            // No CancelPreview call comes before this. CancelPreviewCloneAndStamp,
            // ResetCloneAndStampBrush or the next stroke call issues one.
            _cloneAndStampController.Preview(point);
        }

        public override void CancelPreviewCloneAndStamp()
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            _cloneAndStampController.CancelPreview();
        }

        public override void ResetCloneAndStampBrush()
        {
            if (_cloneAndStampController == null)
            {
                return;
            }

            // The preview is cancelled before the controller is disposed. After this, the
            // controller must be created again before any brush call has an effect.
            _cloneAndStampController.CancelPreview();
            _cloneAndStampController.Dispose();
            _cloneAndStampController = null;
        }

        public override MiplImage GetCloneAndStampFullResult()
        {
            if (_cloneAndStampController == null)
            {
                return null;
            }

            return _cloneAndStampController.GetFullResult();
        }

        public ImageVary GetFullResultLowRes()
        {
            if (_cloneAndStampController == null)
            {
                return null;
            }

            MiplGLImage glImage = _cloneAndStampController.GetFullGLResultLowRes();
            // Both rectangles are empty and no extra image is passed, so the result carries only
            // the low-resolution GL image.
            return new ImageVary(new Rectangle(), new Rectangle(), null, false) { GLImage = glImage };
        }

        public override void Render(ulong operationID, RenderSetting renderSettings)
        {
            // With HideImage set, nothing is rendered and neither RenderStarted nor RenderFinished
            // fires.
            if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.HideImage))
            {
                return;
            }

            RenderResult renderResult = new RenderResult(operationID);
            renderResult.ProcessingType = ProcessingType;
            renderResult.ProcessingRender = renderSettings.ProcessingRender;

            Rectangle rectUpdate = Rectangle.Empty;
            // A half refresh renders only the changed area. Without the flag, rectUpdate stays
            // empty (0×0); that passes the size check below and is handed to the controller as the
            // final rect.
            if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.HalfImageRefresh))
            {
                rectUpdate = GetCloneAndStampUpdateRect();

                // Empty means neither the working image nor the preview reported a change, or no
                // controller exists. The render is then skipped and no events fire.
                if (rectUpdate == Rectangle.Empty)
                {
                    return;
                }

                // Negative origins are clamped to zero while width and height stay the same. For
                // example, (-5, 10, 20, 20) becomes (0, 10, 20, 20), so the rect now reaches 5
                // pixels further right.
                if (rectUpdate.X < 0) rectUpdate.X = 0;
                if (rectUpdate.Y < 0) rectUpdate.Y = 0;
            }

            // The processing size is turned to the current orientation before the comparison. An
            // update rect wider or taller than that size stops the render before RenderStarted.
            Size finalSize = renderSettings.ImageProcessorSettings.ProcessingSize.GetFlipRotateSize(_flipRotateInfo.GetImageOrientation());
            if (finalSize.Width < rectUpdate.Width || finalSize.Height < rectUpdate.Height)
            {
                return;
            }

            RaiseRenderStarted(renderSettings);

            // The current image is cut to rectUpdate, while the preview always covers the whole
            // processing ROI.
            ImageVary imageCurrent = RenderCloneAndStamp(renderSettings, rectUpdate);
            ImageVary imagePreview = RenderCloneAndStampPreview(renderSettings);

            renderResult.ImageCurrent = imageCurrent;
            // No separate original is kept here; the current image fills both slots.
            renderResult.ImageOriginal = imageCurrent;
            renderResult.ImagePreview = imagePreview;

            RaiseRenderFinished(renderResult);
        }

        private Rectangle GetCloneAndStampUpdateRect()
        {
            if (_cloneAndStampController == null)
            {
                return new Rectangle();
            }

            // A change in the working image takes priority. The preview's update rect is used only
            // when the working image reports none.
            Rectangle updateRect = _cloneAndStampController.GetWorkingImageUpdateRect();
            if (!updateRect.IsEmpty)
            {
                return updateRect;
            }

            return _cloneAndStampController.GetPreviewUpdateRect();
        }

        private ImageVary RenderCloneAndStamp(RenderSetting renderSettings, Rectangle finalRect)
        {
            if (_cloneAndStampController == null)
            {
                return null;
            }

            MiplGLImage glImage = _cloneAndStampController.GetLastGLResult(renderSettings.ImageProcessorSettings.ProcessingROI, renderSettings.ImageProcessorSettings.ProcessingSize, finalRect);
            return new ImageVary(renderSettings.ImageProcessorSettings.ProcessingROI, finalRect, null, false) { GLImage = glImage };
        }

        private ImageVary RenderCloneAndStampPreview(RenderSetting renderSettings)
        {
            if (_cloneAndStampController == null)
            {
                return null;
            }

            MiplGLImage glImage = _cloneAndStampController.GetGLPreview();
            return new ImageVary(renderSettings.ImageProcessorSettings.ProcessingROI, renderSettings.ImageProcessorSettings.ProcessingROI, null, false) { GLImage = glImage };
        }
    }
}
