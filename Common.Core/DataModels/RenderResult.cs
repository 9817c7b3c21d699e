/*
 * Collects one render's output: original, current and preview images, histogram bitmaps, and the
 * processing type and render kind. It is tagged with the operation ID given to the constructor,
 * which cannot change afterwards, while the other members start null or default until set.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;


namespace Common.Core.DataModels
{
    public class RenderResult : IRenderResult
    {
        public ImageVary ImageOriginal { get; set; }
        public ImageVary ImageCurrent { get; set; }
        public ImageVary ImagePreview { get; set; }
        public HistogramImages HistogramImages { get; set; }
        public ProcessingTypeEnum ProcessingType { get; set; }
        public ProcessingRenderEnum ProcessingRender { get; set; }
        public ulong RenderID { get; private set; }



        public RenderResult(ulong operationID)
        {
            RenderID = operationID;
        }
    }
}
