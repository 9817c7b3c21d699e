/*
 * Queued command that sets clone-stamp brush opacity, radius and softness, or does nothing with a
 * null processing interface.
 */
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class SetCloneAndStampBrushSettingOperation : ProcessingOperation
    {
        private BrushSettingWrapper Setting { get; set; }

        public SetCloneAndStampBrushSettingOperation(BrushSettingWrapper setting)
        {
            // A fresh wrapper holds copies of the three values, so the caller may reuse its own
            // wrapper after queuing.
            Setting = new BrushSettingWrapper();
            Setting.Opacity = setting.Opacity;
            Setting.Radius = setting.Radius;
            Setting.Softness = setting.Softness;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetCloneAndStampBrushSetting(Setting);
            }
        }
    }
}
