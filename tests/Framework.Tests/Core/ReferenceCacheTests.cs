/*
 * Tests the two reference-counted caches. ObserverKeyedCache calls its factory only on the first
 * request for a key and unsubscribes the observer once releases match requests.
 * ValueReferenceCache raises ValueRemoved when the last reference to an added value is released.
 * TestObserver records whether Unsubscribe ran, so the tests can see when it happens.
 */
namespace Framework.Tests.Core
{
    using System.Collections.Generic;

    using NUnit.Framework;

    using QUAREVIA.Framework.Core.Cache.ReferenceCache;
    using QUAREVIA.Framework.Domain.DataContract.Observers;

    /// <summary>
    /// The reference-counted caches that let subscribers share one observer (one subscription at
    /// the data source) per key.
    /// </summary>
    [TestFixture]
    public class ReferenceCacheTests
    {
        [Test]
        public void SubscribersOfOneKeyShareOneObserver()
        {
            var created = new List<string>();
            // The factory logs each key it is asked for; a single entry after two requests shows
            // the second request was served from the cache.
            var cache = new ObserverKeyedCache<string, TestObserver>(key =>
            {
                created.Add(key);
                return new TestObserver();
            });

            TestObserver first = cache.GetOrCreateItem("ES");
            TestObserver second = cache.GetOrCreateItem("ES");

            Assert.That(second, Is.SameAs(first));
            Assert.That(created, Is.EqualTo(new[] { "ES" }));
        }

        [Test]
        public void ObserverIsUnsubscribedWhenTheLastReferenceIsReleased()
        {
            var cache = new ObserverKeyedCache<string, TestObserver>(key => new TestObserver());
            TestObserver observer = cache.GetOrCreateItem("ES");
            // The second request raises the count to two, so the first release must leave the
            // observer subscribed.
            cache.GetOrCreateItem("ES");

            cache.ReleaseReference(observer);
            bool unsubscribedEarly = observer.IsUnsubscribed;
            cache.ReleaseReference(observer);

            Assert.That(unsubscribedEarly, Is.False);
            Assert.That(observer.IsUnsubscribed, Is.True);
            Assert.That(cache.Keys, Is.Empty);
            // Once removed, the key gets a newly built observer rather than the unsubscribed one.
            Assert.That(cache.GetOrCreateItem("ES"), Is.Not.SameAs(observer));
        }

        [Test]
        public void ValueLeavesTheValueCacheWithItsLastReference()
        {
            var cache = new ValueReferenceCache<string, TestObserver>();
            var removed = new List<TestObserver>();
            cache.ValueRemoved += (sender, e) => removed.Add(e.RemovedValue);
            var value = new TestObserver();
            // Add and the GetReference below make two references; the test expects the value to be
            // removed once, only after the second release.
            cache.Add("query", value);
            cache.GetReference("query");

            cache.ReleaseReference(value);
            cache.ReleaseReference(value);

            Assert.That(removed, Is.EqualTo(new[] { value }));
            // A key whose value has been removed yields null.
            Assert.That(cache.GetReference("query"), Is.Null);
        }

        private sealed class TestObserver : IUnsubscribable
        {
            public bool IsUnsubscribed { get; private set; }

            public void Unsubscribe()
            {
                IsUnsubscribed = true;
            }
        }
    }
}
