/*
 * Immutable record of a ROM number, its exchange numbers and a last-access time, compared by
 * value.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
    public sealed class ZallabexExchangeUsageData
    {
        public int ZallabexROM { get; private set; }

        /// <summary>
        /// The sequence is kept by reference as passed, not copied, and is enumerated again on each
        /// Equals and ToString call.
        /// </summary>
        public IEnumerable<int> ExchangeNumbers { get; private set; }

        public DateTime UtcLastAccess { get; private set; }

        public ZallabexExchangeUsageData(int zallabexRom, IEnumerable<int> exchangeNumbers, DateTime utcLastAccess)
        {
            ZallabexROM = zallabexRom;
            ExchangeNumbers = exchangeNumbers;
            UtcLastAccess = utcLastAccess;
        }

        public override bool Equals(object obj)
        {
            ZallabexExchangeUsageData that = obj as ZallabexExchangeUsageData;
            // Both sequences are copied into lists before CollectionsUtil.Equals compares them. A
            // null ExchangeNumbers on either side makes the List constructor throw
            // ArgumentNullException.
            return that != null && ZallabexROM == that.ZallabexROM && UtcLastAccess == that.UtcLastAccess &&
                CollectionsUtil.Equals(new List<int>(ExchangeNumbers), new List<int>(that.ExchangeNumbers));
        }

        public override int GetHashCode()
        {
            // Hashes on ZallabexROM alone; equal objects always share a ROM, so this stays consistent
            // with Equals.
            return ZallabexROM;
        }

        public override string ToString()
        {
            // Builds the text through ToStringUtility, naming the runtime type and then each of
            // the three properties in order.
            return new ToStringUtility(GetType())
                .Append("ZallabexROM", ZallabexROM)
                .Append("ExchangeNumbers", ExchangeNumbers)
                .Append("UtcLastAccess", UtcLastAccess)
                .ToString();
        }
    }
}
