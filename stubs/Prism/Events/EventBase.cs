// Stand-in for Prism.Events.EventBase of the Prism library (not served by any package registry here).
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    /// <summary>
    /// Holds the subscriptions of one event and delivers a published payload to each of them on the
    /// thread its ThreadOption asks for. Subscribers are held by strong references until they
    /// unsubscribe.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        /// <summary>
        /// The UI context used for ThreadOption.UIThread; set by the aggregator that creates the event.
        /// </summary>
        public SynchronizationContext SynchronizationContext { get; set; }

        /// <summary>
        /// Adds a subscription: action identifies it for Unsubscribe/Contains, invoke delivers a
        /// payload to it, filter (may be null) decides whether a payload reaches it.
        /// </summary>
        protected SubscriptionToken InternalSubscribe(Delegate action, Action<object> invoke, ThreadOption threadOption, Func<object, bool> filter)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            var token = new SubscriptionToken();
            lock (_subscriptions)
            {
                _subscriptions.Add(new Subscription(token, action, invoke, threadOption, filter));
            }
            return token;
        }

        protected void InternalPublish(object payload)
        {
            Subscription[] subscriptions;
            lock (_subscriptions)
            {
                subscriptions = _subscriptions.ToArray();
            }
            foreach (Subscription subscription in subscriptions)
            {
                if (subscription.Filter != null && !subscription.Filter(payload))
                {
                    continue;
                }
                Subscription current = subscription;
                Action deliver = () => current.Invoke(payload);
                switch (current.ThreadOption)
                {
                    case ThreadOption.UIThread:
                        SynchronizationContext context = SynchronizationContext;
                        if (context != null)
                        {
                            context.Post(_ => deliver(), null);
                        }
                        else
                        {
                            deliver();
                        }
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(deliver);
                        break;
                    default:
                        deliver();
                        break;
                }
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Token.Equals(token));
            }
        }

        protected void InternalUnsubscribe(Delegate action)
        {
            lock (_subscriptions)
            {
                int index = _subscriptions.FindIndex(s => s.Action.Equals(action));
                if (index >= 0)
                {
                    _subscriptions.RemoveAt(index);
                }
            }
        }

        private sealed class Subscription
        {
            public Subscription(SubscriptionToken token, Delegate action, Action<object> invoke, ThreadOption threadOption, Func<object, bool> filter)
            {
                Token = token;
                Action = action;
                Invoke = invoke;
                ThreadOption = threadOption;
                Filter = filter;
            }

            public SubscriptionToken Token { get; }
            public Delegate Action { get; }
            public Action<object> Invoke { get; }
            public ThreadOption ThreadOption { get; }
            public Func<object, bool> Filter { get; }
        }
    }
}
