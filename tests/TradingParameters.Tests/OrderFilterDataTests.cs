/*
 * Checks the construction rules and equality of OrderFilterData. A date range given with only its
 * start throws, and so does an index window that starts at -1. Two queries built from the same
 * account, symbol, dates and status are equal and have equal hash codes, while adding an index
 * window makes a different query. UniqueOrderId equality is checked the same way.
 */
using System;
using NUnit.Framework;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace TradingParameters.Tests
{
    /// <summary>
    /// The order query of the order/position tracking contract: its date range and index window
    /// are checked when it is made, and equal queries are one key.
    /// </summary>
    [TestFixture]
    public class OrderFilterDataTests
    {
        [Test]
        public void DateRangeNeedsBothEnds()
        {
            // The start date is set while the end date is null.
            Assert.Throws<InvalidOperationException>(() =>
                new OrderFilterData(AccountCollection.FromAllAccounts(), "ES", OrderDate.CurrentDate, null, OrderStatusFilter.All));
        }

        [Test]
        public void IndexWindowMustNotStartBelowZero()
        {
            var filter = new OrderFilterData("ES", new AccountId(1), OrderStatusFilter.NotFinal);

            Assert.Throws<InvalidOperationException>(() => new OrderFilterData(filter, new Range<int>(-1, 10)));
        }

        [Test]
        public void EqualQueriesAreOneKey()
        {
            var today = new OrderFilterData(AccountCollection.FromAccount(new AccountId(1)), "ES", OrderDate.CurrentDate, OrderDate.CurrentDate, OrderStatusFilter.Filled);
            var same = new OrderFilterData(AccountCollection.FromAccount(new AccountId(1)), "ES", OrderDate.CurrentDate, OrderDate.CurrentDate, OrderStatusFilter.Filled);
            // This is the same query with a 0 to 50 window added, and the window takes part in
            // equality.
            var window = new OrderFilterData(today, new Range<int>(0, 50));

            Assert.AreEqual(today, same);
            Assert.AreEqual(today.GetHashCode(), same.GetHashCode());
            Assert.AreNotEqual(today, window);
            // Ids with the same number and string are equal, and changing only the number from 3
            // to 4 makes them differ.
            Assert.AreEqual(new UniqueOrderId(3, "A1"), new UniqueOrderId(3, "A1"));
            Assert.AreNotEqual(new UniqueOrderId(3, "A1"), new UniqueOrderId(4, "A1"));
        }
    }
}
