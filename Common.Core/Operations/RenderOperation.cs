/*
 * Requests a render with stored settings and tags it with the ID from CancelableOperation. The
 * manager is used without a null check.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;

namespace Common.Core.Operations
{
    class RenderOperation : CancelableOperation
    {
        public RenderSetting RenderSetting { get; set; }

        public RenderOperation(IOpreationIdGenerator idGenerator, RenderSetting renderSetting) : base(idGenerator)
        {
            RenderSetting = renderSetting;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager.Render(_id, RenderSetting);
        }
    }
}
