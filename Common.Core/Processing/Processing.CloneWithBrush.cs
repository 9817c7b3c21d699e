/*
 * The clone-and-stamp brush calls on Processing are virtual hooks that do nothing here. Every
 * setter, preview, stroke and lifecycle method has an empty body, and GetCloneAndStampFullResult
 * returns null. Callers can drive the same clone-and-stamp sequence on any Processing, and any
 * real behaviour comes from overrides.
 */
using System.Windows;
using CyraTo;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Processing
{
    public partial class Processing
    {
        public virtual void SetCloneAndStampBrushSetting(BrushSettingWrapper brushSetting)
        {
        }

        public virtual void SetCloneAndStampBrushMode(BrushModeEnum brushMode)
        {
        }

        public virtual void PreviewCloneAndStamp(Point point)
        {
        }

        /// <summary>
        /// The idLayer argument is ignored. Unlike CreateMiplBrushController in the main partial,
        /// nothing is stored, so no brush state changes.
        /// </summary>
        public virtual void CreateMiplCloneAndStampController(uint idLayer)
        {
        }

        public virtual void SetClonePoint(Point point)
        {
        }

        public virtual void SetStampPoint(Point point)
        {
        }

        public virtual void StartCloneAndStampBrush()
        {
        }

        public virtual void StrokeCloneAndStamp(Point point)
        {
        }

        public virtual void CancelPreviewCloneAndStamp()
        {
        }

        public virtual void FinishCloneAndStampBrush()
        {
        }

        public virtual void CancelCloneAndStampBrush()
        {
        }

        public virtual void ResetCloneAndStampBrush()
        {
        }

        /// <summary>
        /// A plain Processing holds no clone-and-stamp controller, so there is no result.
        /// </summary>
        public virtual MiplImage GetCloneAndStampFullResult()
        {
            return null;
        }
    }
}
