/*
 * Sets one named float parameter on an effect, addressed by its adjustment layer ID and effect ID.
 * It can optionally clear the manager's cache first.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    class SetEffectParameterOperation : ProcessingOperation
    {
        public UInt32 AdjustmentLayerID { get; set; }
        public UInt32 EffectID { get; set; }
        public String ParameterName { get; set; }
        public Single NewValue { get; set; }
        public bool ClearCache { get; set; }

        public SetEffectParameterOperation(UInt32 adjustmentLayerID, UInt32 effectID, String parameterName,
          Single newValue, bool clearCache = false)
        {
            AdjustmentLayerID = adjustmentLayerID;
            EffectID = effectID;
            ParameterName = parameterName;
            NewValue = newValue;
            ClearCache = clearCache;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            // Clearing, when requested, always happens before the parameter change. ClearCache
            // defaults to false, so a plain parameter update leaves the cache alone.
            if (ClearCache)
            {
                processingManager?.ClearCache();
            }
            processingManager?.SetEffectParameter(AdjustmentLayerID, EffectID, ParameterName, NewValue);
        }
    }
}
