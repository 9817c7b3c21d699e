/*
 * Queued command that sets brush opacity, radius and softness; a null processing interface makes
 * it a no-op.
 */
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.Brush
{
    internal class SetBrushSettingOperation : ProcessingOperation
    {
        private BrushSettingWrapper Setting { get; set; }

        public SetBrushSettingOperation(BrushSettingWrapper setting)
        {
            // Copies the three values into a new wrapper, so edits to the caller's wrapper after
            // queuing do not change this command.
            Setting = new BrushSettingWrapper();
            Setting.Opacity = setting.Opacity;
            Setting.Radius = setting.Radius;
            Setting.Softness = setting.Softness;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetBrushSetting(Setting);
            }
        }
    }
}
