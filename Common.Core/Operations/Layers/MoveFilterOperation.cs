/*
 * Moves one filter over another, both identified by ID, through the processing manager. Nothing
 * happens when the manager is null.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    class MoveFilterOperation : ProcessingOperation
    {
        public UInt32 FilterID { get; set; }
        public UInt32 MoveOverFilterID { get; set; }
        public MoveFilterOperation(UInt32 filterID, UInt32 moveOverFilterID)
        {
            FilterID = filterID;
            MoveOverFilterID = moveOverFilterID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager == null)
                return;
            processingManager.MoveFilter(FilterID, MoveOverFilterID);
        }
    }
}
