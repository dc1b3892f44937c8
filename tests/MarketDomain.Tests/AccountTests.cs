/*
 * Checks the value semantics that let accounts and order filters be used as keys and saved in
 * archives. AccountId is looked up in a Dictionary through a separately built equal instance.
 * AccountCollection and OrderDate are written with BitWriter, read back through FromArchive over
 * the written bytes, and compared with the originals. An explicit account list and the
 * all-accounts collection stay distinct through the round trip. Collections built from the same
 * IDs in a different order count as equal.
 */
using System.Collections.Generic;
using NUnit.Framework;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;

namespace MarketDomain.Tests
{
    /// <summary>
    /// Order filters are saved with the window layout (account collection and dates as nested
    /// archives) and compared to tell whether a reload is needed; accounts key the trading maps.
    /// </summary>
    [TestFixture]
    public class AccountTests
    {
        [Test]
        public void AccountIdFindsEntryStoredUnderEqualId()
        {
            // The lookup below uses a new AccountId(17), so it can only find the entry if equality
            // and hash code go by value and not by reference.
            var map = new Dictionary<AccountId, string> { { new AccountId(17), "main" } };

            Assert.AreEqual("main", map[new AccountId(17)]);
            Assert.IsFalse(map.ContainsKey(new AccountId(18)));
            // Gateway account ID 0 is not a valid account.
            Assert.IsFalse(new AccountId(0).IsValid());
        }

        [Test]
        public void AccountCollectionReadsBackFromItsArchive()
        {
            // The IDs are given as 3 then 1, so the equality checks below cannot rely on sorted
            // input.
            var accounts = AccountCollection.FromAccounts(new[] { new AccountId(3), new AccountId(1) });
            var writer = new BitWriter();
            accounts.Serialize(writer);

            var read = AccountCollection.FromArchive(new BitReader(writer.Bytes));

            Assert.IsFalse(read.AreAllAccounts);
            Assert.AreEqual(accounts, read);
            // Equal collections must also hash equally, or they could not serve as dictionary
            // keys.
            Assert.AreEqual(accounts.GetHashCode(), read.GetHashCode());
            // AreEquivalent ignores order, so {1, 3} matches whatever order AccountIds enumerates
            // in.
            CollectionAssert.AreEquivalent(new[] { 1, 3 }, new List<int>(ToIds(read)));
        }

        [Test]
        public void AllAccountsDiffersFromAnExplicitList()
        {
            var writer = new BitWriter();
            // The all-accounts collection has no ID list, and it must still come back flagged as
            // all accounts.
            AccountCollection.FromAllAccounts().Serialize(writer);
            var read = AccountCollection.FromArchive(new BitReader(writer.Bytes));

            Assert.IsTrue(read.AreAllAccounts);
            Assert.AreEqual(AccountCollection.FromAllAccounts(), read);
            Assert.AreNotEqual(AccountCollection.FromAccount(new AccountId(1)), read);
            // Two collections of accounts 2 and 5 given in opposite orders compare equal.
            Assert.AreEqual(AccountCollection.FromAccounts(new[] { new AccountId(2), new AccountId(5) }),
                AccountCollection.FromAccounts(new[] { new AccountId(5), new AccountId(2) }));
        }

        [Test]
        public void OrderDateReadsBackFromItsArchive()
        {
            var writer = new BitWriter();
            // The current-date value is itself archived, and it must come back still flagged as
            // the current date.
            OrderDate.CurrentDate.Serialize(writer);
            var read = OrderDate.FromArchive(new BitReader(writer.Bytes));

            Assert.IsTrue(read.IsCurrentDate);
            Assert.AreEqual(OrderDate.CurrentDate, read);
        }

        /// <summary>
        /// Iterates lazily and yields the gateway account ID of each account in the collection.
        /// </summary>
        private static IEnumerable<int> ToIds(AccountCollection accounts)
        {
            foreach (AccountId id in accounts.AccountIds)
            {
                yield return id.GatewayAccountId;
            }
        }
    }
}
