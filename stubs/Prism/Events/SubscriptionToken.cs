// Stand-in for Prism.Events.SubscriptionToken of the Prism library (not served by any package registry here).
using System;

namespace Prism.Events
{
    /// <summary>
    /// Identifies one subscription; handing it to Unsubscribe removes that subscription.
    /// </summary>
    public sealed class SubscriptionToken : IEquatable<SubscriptionToken>
    {
        private readonly Guid _token = Guid.NewGuid();

        public bool Equals(SubscriptionToken other)
        {
            return other != null && _token == other._token;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SubscriptionToken);
        }

        public override int GetHashCode()
        {
            return _token.GetHashCode();
        }
    }
}
