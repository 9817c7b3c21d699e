/*
 * Sends a mask feather and density setting to the processing manager when executed.
 */
using CyraTo;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    class SetMaskSettingOperation : ProcessingOperation
    {
        private MaskSettingWrapper Setting { get; set; }
        public SetMaskSettingOperation(MaskSettingWrapper setting)
        {
            // Copies only feather and density into a new wrapper, so later changes to the caller's
            // object do not alter what is sent. A null setting throws here.
            Setting = new MaskSettingWrapper()
            {
                Feather = setting.Feather,
                Density = setting.Density
            };
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetMaskSetting(Setting);
        }
    }
}
