// Stand-in for Prism.Events.ThreadOption of the Prism library (not served by any package registry here).
namespace Prism.Events
{
    /// <summary>
    /// The thread on which a subscriber receives a published event.
    /// </summary>
    public enum ThreadOption
    {
        /// <summary>Synchronously, on the thread that publishes.</summary>
        PublisherThread,
        /// <summary>On the UI thread (the thread that created the aggregator), or the publisher's thread when it has none.</summary>
        UIThread,
        /// <summary>Asynchronously, on a thread-pool thread.</summary>
        BackgroundThread
    }
}
