/*
 * Prism events with no payload that request the purchase view and signal a change to the trial.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    namespace LicenseEvents
    {
        #region Events

        public class ShowPurchase : PubSubEvent
        {
        }

        public class TrialChanged : PubSubEvent
        {
        }

        #endregion
        
    }
}
