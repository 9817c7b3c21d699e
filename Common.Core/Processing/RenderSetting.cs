/*
 * Carries the region, target size and render mode for one render, plus whether that render may be
 * aborted. Equality and hashing use only the crop flag and the render mode.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using CyraTo;
using System.Drawing;

namespace Common.Core.Processing
{
    public class RenderSetting : IRenderSetting
    {
        #region Fields

        /// <summary>
        /// Set from the constructor's isMainRender argument and exposed by GetIsRenderAbortable.
        /// </summary>
        private bool _isAbortable;

        #endregion

        #region Properties

        public ProcessingRenderEnum ProcessingRender { get; set; }
        public ImageProcessorSettingsWrapper ImageProcessorSettings { get; set; }
        public Size ImageResultSize { get; set; }

        #endregion

        #region Constructors

        public RenderSetting(bool isMainRender)
        {
            _isAbortable = isMainRender;
            Init();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Only IsApplyCrop and ProcessingRender are compared, so settings with different ROIs or
        /// sizes still count as equal. Both sides must have ImageProcessorSettings set, or this
        /// throws.
        /// </summary>
        public override bool Equals(object obj)
        {
            RenderSetting renderSetting = obj as RenderSetting;
            if (renderSetting == null)
            {
                return false;
            }

            return ImageProcessorSettings.IsApplyCrop == renderSetting.ImageProcessorSettings.IsApplyCrop &&
                ProcessingRender == renderSetting.ProcessingRender;
        }

        public bool Equals(RenderSetting settings)
        {
            if (settings == null)
            {
                return false;
            }

            return ImageProcessorSettings.IsApplyCrop == settings.ImageProcessorSettings.IsApplyCrop &&
                ProcessingRender == settings.ProcessingRender;
        }

        public override int GetHashCode()
        {
            // Hashes the same two values that Equals compares. For example, IsApplyCrop true (hash
            // 1) and a render value whose hash is 4 give 1 + 3 × 4 = 13.
            return ImageProcessorSettings.IsApplyCrop.GetHashCode() + 3 * ProcessingRender.GetHashCode();
        }

        public bool GetIsRenderAbortable()
        {
            return _isAbortable;
        }
        #endregion

        #region Private Methods

        private void Init()
        {
            // Starts empty; among the settings helpers, only the export helper sets a size.
            ImageResultSize = Size.Empty;
        }

        #endregion

    }
}
