/*
 * Hands out increasing numeric IDs, one per call, with a lock so concurrent callers get distinct
 * values.
 */
using Common.Core.Interfaces;

namespace Common.Core.Processing
{
    public class OpreationIdGenerator : IOpreationIdGenerator
    {

        object _sync = new object();

        ulong _lastID;
        public ulong GetId()
        {
            lock (_sync)
            {
                // Wraps at long.MaxValue: after returning it, the next call returns 0.
                if (_lastID != long.MaxValue)
                {
                    _lastID++;
                }
                else
                {
                    _lastID = 0;
                }

                return _lastID;
            }
        }

    }
}
