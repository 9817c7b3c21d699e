/*
 * Queued command that applies a radial gradient through the processing interface, passing the
 * preview flag given at construction; a null interface makes it a no-op.
 */
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.Brush
{
    internal class ApplyRadialGradientOperation : ProcessingOperation
    {
        private bool IsPreview { get; set; }

        private RadialGradientSettingWrapper Setting { get; set; }

        public ApplyRadialGradientOperation(RadialGradientSettingWrapper setting, bool isPreview)
        {
            // Copies the aspect ratio, center, invert flag, both radii and the rotation into a new
            // wrapper, so the caller can change its own wrapper once this command is queued.
            Setting = new RadialGradientSettingWrapper();
            Setting.AxesAspectRatio = setting.AxesAspectRatio;
            Setting.CenterPoint = setting.CenterPoint;
            Setting.DoInvert = setting.DoInvert;
            Setting.InnerRadius = setting.InnerRadius;
            Setting.OuterRadius = setting.OuterRadius;
            Setting.RotationRadians = setting.RotationRadians;
            IsPreview = isPreview;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.ApplyRadialGradient(Setting, IsPreview);
            }
        }
    }
}
