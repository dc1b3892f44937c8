/*
 * Tests how StateAggregator combines the states of several providers and how
 * CompositeObserverStateProvider reports changes of the combined status. The providers helper
 * wraps each status in a constant provider. StateSource lets a test change a state and raise
 * StateChanged by hand. The cases fix the ranking of statuses. For the strong aggregate
 * Unavailable beats Pending, and Pending beats Available. For the weak aggregate Available beats
 * Pending, and Pending beats Unavailable.
 */
namespace Framework.Tests.Domain
{
    using System.Collections.Generic;

    using NUnit.Framework;

    using QUAREVIA.Framework.Domain.Data.Observers;
    using QUAREVIA.Framework.Domain.DataContract.Observers;

    /// <summary>
    /// Combining observer states: a strong aggregate needs every source, a weak one any source.
    /// </summary>
    [TestFixture]
    public class StateAggregationTests
    {
        [TestCase(ObserverStatus.Available, ObserverStatus.Available, ObserverStatus.Available)]
        [TestCase(ObserverStatus.Available, ObserverStatus.Pending, ObserverStatus.Pending)]
        [TestCase(ObserverStatus.Pending, ObserverStatus.Unavailable, ObserverStatus.Unavailable)]
        [TestCase(ObserverStatus.Available, ObserverStatus.Unavailable, ObserverStatus.Unavailable)]
        public void StrongAggregateNeedsEverySource(ObserverStatus first, ObserverStatus second, ObserverStatus expected)
        {
            // Each case builds a new aggregator and compares only the Status of the combined
            // state, not its text.
            Assert.AreEqual(expected, StateAggregator.CreateStrongAggregator().GetCompositeState(providers(first, second)).Status);
        }

        [TestCase(ObserverStatus.Unavailable, ObserverStatus.Available, ObserverStatus.Available)]
        [TestCase(ObserverStatus.Pending, ObserverStatus.Available, ObserverStatus.Available)]
        [TestCase(ObserverStatus.Unavailable, ObserverStatus.Pending, ObserverStatus.Pending)]
        [TestCase(ObserverStatus.Unavailable, ObserverStatus.Unavailable, ObserverStatus.Unavailable)]
        public void WeakAggregateNeedsAnySource(ObserverStatus first, ObserverStatus second, ObserverStatus expected)
        {
            Assert.AreEqual(expected, StateAggregator.CreateWeakAggregator().GetCompositeState(providers(first, second)).Status);
        }

        [Test]
        public void SynonymsCountAsTheirStatus()
        {
            // Ready, Ok and DataReceived must each count as Available, since their strong
            // aggregate is Available.
            var states = providers(ObserverStatus.Ready, ObserverStatus.Ok, ObserverStatus.DataReceived);
            Assert.AreEqual(ObserverStatus.Available, StateAggregator.CreateStrongAggregator().GetCompositeState(states).Status);

            // Failed counts as Unavailable and Requesting as Pending, so the strong aggregate
            // gives Unavailable and the weak one Pending.
            states = providers(ObserverStatus.Failed, ObserverStatus.Requesting);
            Assert.AreEqual(ObserverStatus.Unavailable, StateAggregator.CreateStrongAggregator().GetCompositeState(states).Status);
            Assert.AreEqual(ObserverStatus.Pending, StateAggregator.CreateWeakAggregator().GetCompositeState(states).Status);
        }

        [Test]
        public void CompositeProviderTellsWhenTheCombinedStatusChanges()
        {
            var first = new StateSource(ObserverStatus.Pending);
            var second = new StateSource(ObserverStatus.Available);
            var composite = CompositeObserverStateProvider.Create(
                new IObserverStateProvider[] { first, second }, StateAggregator.CreateStrongAggregator());
            var reported = new List<ObserverStatus>();
            // The sender must be the composite, not the source that changed.
            composite.StateChanged += (sender, e) =>
            {
                Assert.AreSame(composite, sender);
                reported.Add(e.Data.Status);
            };

            // Pending with Available gives Pending before any change is made.
            Assert.AreEqual(ObserverStatus.Pending, composite.GetState().Status);
            first.Set(ObserverStatus.Available);
            // Ready counts as Available, so the combined status stays Available and no event is
            // expected. Unavailable then changes it, which makes the second reported value.
            second.Set(ObserverStatus.Ready);
            second.Set(ObserverStatus.Unavailable);
            CollectionAssert.AreEqual(new[] { ObserverStatus.Available, ObserverStatus.Unavailable }, reported);

            // After Release a change of a source reports nothing, and both sources have lost all
            // their handlers, so the composite must unsubscribe from each source.
            composite.Release();
            second.Set(ObserverStatus.Available);
            Assert.AreEqual(2, reported.Count);
            Assert.IsFalse(first.HasSubscribers || second.HasSubscribers);
        }

        private static IEnumerable<IObserverStateProvider> providers(params ObserverStatus[] statuses)
        {
            var result = new List<IObserverStateProvider>();
            foreach (ObserverStatus status in statuses)
                result.Add(new ConstantObserverStateProvider(new ObserverState(status, status.ToString())));
            return result;
        }

        /// <summary>
        /// A state provider whose state the test sets.
        /// </summary>
        private sealed class StateSource : IObserverStateProvider
        {
            private ObserverState _state;

            public StateSource(ObserverStatus status)
            {
                _state = new ObserverState(status, string.Empty);
            }

            public event DataEventHandler<ObserverState> StateChanged;

            public bool HasSubscribers
            {
                // The event field is null only while no handler is attached.
                get { return StateChanged != null; }
            }

            public ObserverState GetState()
            {
                return _state;
            }

            public void Set(ObserverStatus status)
            {
                _state = new ObserverState(status, string.Empty);
                // The new state is stored before the event is raised, so a handler calling
                // GetState sees it; nothing is raised while no handler is attached.
                if (StateChanged != null)
                    StateChanged(this, new DataEventArgs<ObserverState>(_state));
            }
        }
    }
}
