/*
 * Adds a filter layer under a parent layer. It uses the first-child call when IsFirstChild is set
 * and the ordinary call otherwise.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    class AddFilterLayerOperation : ProcessingOperation
    {
        public UInt32 ParentLayerID { get; set; }
        public Boolean IsFirstChild { get; set; }
        public UInt32 FilterID { get; set; }

        public AddFilterLayerOperation(UInt32 parentID, UInt32 filterID, Boolean isFirstChild = false)
        {
            ParentLayerID = parentID;
            FilterID = filterID;
            IsFirstChild = isFirstChild;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            // IsFirstChild defaults to false in the constructor, so callers that omit it get the
            // ordinary AddFilterLayer.
            if (IsFirstChild)
                processingManager?.AddFilterLayerFirstChild(ParentLayerID, FilterID);
            else
                processingManager?.AddFilterLayer(ParentLayerID, FilterID);
        }
    }
}
