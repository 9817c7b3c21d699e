/*
 * Queued command that applies a linear gradient through the processing interface when executed,
 * using the preview flag chosen at construction; with a null interface it does nothing.
 */
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.Brush
{
    internal class ApplyLinearGradientOperation : ProcessingOperation
    {
        private bool IsPreview { get; set; }

        private LinearGradientSettingWrapper Setting { get; set; }

        public ApplyLinearGradientOperation(LinearGradientSettingWrapper setting, bool isPreview)
        {
            // Builds its own wrapper from the caller's values, so later changes to the fields of
            // the caller's wrapper do not alter this command.
            Setting = new LinearGradientSettingWrapper();
            Setting.BlendDistance = setting.BlendDistance;
            Setting.CenterPoint = setting.CenterPoint;
            Setting.DoSubtract = setting.DoSubtract;
            Setting.RotationRadians = setting.RotationRadians;
            IsPreview = isPreview;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.ApplyLinearGradient(Setting, IsPreview);
            }
        }
    }
}
