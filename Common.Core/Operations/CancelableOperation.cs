/*
 * Gives a processing operation an identifier, taken once from the supplied generator when it is
 * constructed and read back later through GetID.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;

namespace Common.Core.Operations
{
    public abstract class CancelableOperation : ProcessingOperation
    {
        protected ulong _id;
        public CancelableOperation(IOpreationIdGenerator idGenerator) : base()
        {
            _id = idGenerator.GetId();
        }

        public ulong GetID() { return _id; }
    }
}
