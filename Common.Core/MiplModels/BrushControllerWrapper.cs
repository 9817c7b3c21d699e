/*
 * Wraps a native brush controller for one layer and keeps its own copy of the brush settings, so
 * the settings can be read back without querying the controller. Settings are pushed to the
 * controller whenever they are replaced. Mask, stroke, gradient, invert and orientation calls are
 * passed straight through to the controller. Only the settings, mask-setting, feather, clear and
 * dispose calls allow a null controller; every other call needs a non-null one.
 */
using CyraTo;
using System;
using System.Windows;
using System.Runtime.ExceptionServices;

namespace Common.Core.MiplModels
{
    public class BrushControllerWrapper : IDisposable
    {
        #region private Fields

        /// <summary>
        /// Native controller that receives all forwarded calls; it may be null, and the `?.` and
        /// null checks below depend on that.
        /// </summary>
        private MiplBrushController _brushController;
        /// <summary>
        /// Last settings handed to this wrapper; GetBrushSetting reads from this copy, not from the
        /// controller.
        /// </summary>
        private BrushSettingWrapper _brushSetting;
        #endregion
        #region Public Properties
        public uint IdLayer { get; private set; }
        #endregion

        #region Ctor

        /// <summary>
        /// Starts with a default BrushSettingWrapper that is not sent to the controller, so the
        /// controller keeps whatever settings it already had.
        /// </summary>
        public BrushControllerWrapper(MiplBrushController brushController, uint idLayer)
        {
            this._brushController = brushController;
            this._brushSetting = new BrushSettingWrapper();
            this.IdLayer = idLayer;
        }

        public BrushControllerWrapper(MiplBrushController brushController, BrushSettingWrapper brushSetting, uint idLayer)
        {
            this._brushController = brushController;
            this._brushSetting = brushSetting;
            this.IdLayer = idLayer;
            // Sends the given settings to the controller at once, so it matches the stored copy
            // from the start.
            this._brushController?.SetBrushSettings(brushSetting);
        }
        #endregion

        /// <summary>
        /// Returns a new object holding only Opacity, Radius and Softness, so a caller who edits
        /// the result does not change the stored settings.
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
            // The stored copy is updated even when the controller is null, so GetBrushSetting
            // still returns the new values.
            this._brushController?.SetBrushSettings(brushSetting);
        }

        public void SetMaskSetting(MaskSettingWrapper maskSetting)
        {
            this._brushController?.SetMaskSetting(maskSetting);
        }

        public void ForceDensityFeatherApplying()
        {
            this._brushController?.ForceDensityFeatherApplying();
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            this._brushController.SetBrushMode(brushMode);
        }

        public void StartStroke()
        {
            this._brushController.StartStroke();
        }

        /// <summary>
        /// The attribute lets this method catch an AccessViolationException raised inside the
        /// native FinishStroke under .NET Framework. That exception is swallowed, so the caller
        /// sees the method return normally.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public void FinishStroke()
        {
            try
            {
                this._brushController.FinishStroke();
            }
            catch (AccessViolationException)
            {
            }
        }

        public void CancelStroke()
        {
            this._brushController.CancelStroke();
        }

        public void Stroke(Point point)
        {
            this._brushController.Stroke(point);
        }

        public void Dispose()
        {
            if (this._brushController != null)
            {
                this._brushController.Dispose();
            }
        }

        /// <summary>
        /// With a null controller this call does nothing.
        /// </summary>
        public void ClearMask()
        {
            if (this._brushController != null)
            {
                this._brushController.Clear();
            }
        }

        public void FillMask()
        {
            this._brushController.SetFill();
        }

        public void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview)
        {
            this._brushController.ApplyLinearGradient(setting, isPreview);
        }

        public void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview)
        {
            this._brushController.ApplyRadialGradient(setting, isPreview);
        }

        public void GetMask()
        {
        }

        public void InvertMask()
        {
            this._brushController.Invert();
        }

        public void SetMask(uint layerID)
        {
        }

        public void SetBrushImageOrientation(ImageOrientationEnum imageOrientation)
        {
            this._brushController.SetImageOrientation(imageOrientation);
        }

    }
}
