/*
 * Adds a named effect to an adjustment layer, then replays a list of parameter values onto it, so
 * that an effect and its saved settings are applied in one operation. Each parameter is sent as a
 * plain value, and for some optional data types its extra data is sent as well.
 */
using System;
using System.Collections.Generic;
using Common.Core.DTO;
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.Layers
{
    class AddEffectOperation : ProcessingOperation
    {
        public UInt32 AdjustmentLayerID { get; set; }
        public UInt32 EffectID { get; set; }
        public String EffectName { get; set; }
        public MiplImage Image { get; set; }
        public IEnumerable<EffectDTO> Parameters { get; set; }

        public AddEffectOperation(MiplImage image, UInt32 adjustmentLayerID, UInt32 effectID, String effectName,
      IEnumerable<EffectDTO> parameters = null)
        {
            AdjustmentLayerID = adjustmentLayerID;
            EffectID = effectID;
            EffectName = effectName;
            Image = image;

            // The parameters are copied into a new list, so later changes to the caller's
            // collection are not seen, and null becomes an empty list, so the loop in Execute
            // never meets null.
            if (parameters != null)
            {
                Parameters = new List<EffectDTO>(parameters);
            }
            else
            {
                Parameters = new List<EffectDTO>();
            }
        }
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager == null)
                return;

            // The effect must exist before its parameters are set, because each later call
            // addresses it by the same layer and effect IDs.
            processingManager.AddEffect(Image, AdjustmentLayerID, EffectID, EffectName);

            foreach (var param in Parameters)
            {
                processingManager.SetEffectParameter(AdjustmentLayerID, EffectID, param.Name, param.GetValue());

                // Adjustment settings, buffer images and lookup data also get their optional data
                // set after the value. Particles and any other type get only the value.
                switch (param.OptionalDataType)
                {
                    // BufferImage and LookUp's optional data can't be serialized. We serialize them again here like others.
                    case Infrastructure.Enums.OptionalDataTypes.AdjustmentSetting:
                    case Infrastructure.Enums.OptionalDataTypes.BufferImage:
                    case Infrastructure.Enums.OptionalDataTypes.LookupData:
                        processingManager.SetParameterOptionalData(AdjustmentLayerID, EffectID, param.Name, param.OptionalData);
                        break;
                    case Infrastructure.Enums.OptionalDataTypes.Particles:
                    default:
                        break;
                }
            }
        }
    }
}
