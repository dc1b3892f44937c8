/*
 * Checks that raising an event keeps calling the subscribers after one of them throws. The static
 * InvokeEventHandler swallows the failure. The holder type instead passes it to the error callback
 * given at its construction. Each test records the calls in a list and compares their order
 * afterwards.
 */
namespace Framework.Tests.Core
{
    using System;
    using System.Collections.Generic;

    using NUnit.Framework;

    using QUAREVIA.Framework.Core.Utility;

    /// <summary>Raising events so that a failing subscriber does not stop the others or the raiser.</summary>
    [TestFixture]
    public class EventsHelperTests
    {
        [Test]
        public void SubscribersAfterAFailingOneStillRun()
        {
            var calls = new List<string>();
            EventHandler handler = (sender, e) => calls.Add("first");
            // The middle subscriber throws, yet the expected list still ends with "third", so the
            // exception must not end the walk over the multicast delegate.
            handler += (sender, e) => { throw new InvalidOperationException("subscriber fails"); };
            handler += (sender, e) => calls.Add("third");

            EventsHelper.InvokeEventHandler(handler, this, EventArgs.Empty);

            Assert.That(calls, Is.EqualTo(new[] { "first", "third" }));
        }

        [Test]
        public void EventHolderHandsTheFailureToItsErrorHandler()
        {
            var failures = new List<Exception>();
            var calls = new List<int>();
            // The callback gets the source and the exception; collecting them lets the test demand
            // exactly one failure of the thrown type.
            var holder = new EventsHelperT<EventHandler<EventArgs>>((source, ex) => failures.Add(ex));
            holder += (sender, e) => { throw new InvalidOperationException("subscriber fails"); };
            holder += (sender, e) => calls.Add(2);

            holder.SafeInvoke(this, EventArgs.Empty);

            Assert.That(calls, Is.EqualTo(new[] { 2 }));
            Assert.That(failures, Has.Count.EqualTo(1).And.All.InstanceOf<InvalidOperationException>());
        }
    }
}
