/*
 * Reads a layer's transform matrix, with a flag choosing whether it is the document matrix. It
 * keeps the result in TransformMatrix and passes it to a callback.
 */
using System;
using Common.Core.Interfaces;
using System.Windows.Media;

namespace Common.Core.Operations.Layers
{
    class GetTransformMatrixOperation : ProcessingOperation
    {
        public UInt32 LayerID { get; set; }
        public Matrix? TransformMatrix { get; set; }

        private Action<Matrix?> Action { get; set; }
        private Boolean MatrixForDoc { get; set; }

        public GetTransformMatrixOperation(UInt32 id, Boolean matrixForDoc, Action<Matrix?> action)
        {
            LayerID = id;
            Action = action;
            MatrixForDoc = matrixForDoc;
        }
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager == null)
                return;

            TransformMatrix = processingManager.GetTransformMatrix(LayerID, MatrixForDoc);
            // The callback must not be null, since it is invoked without a check. With a null
            // manager it is never called.
            Action.Invoke(TransformMatrix);
        }
    }
}
