/*
 * Round-trips metadata messages through Serialize and Deserialize, or the matching constructors,
 * at one protocol version, and checks that typed details survive. The resolution response carries
 * a container of a future with a strategy leg and a dialect, an option, a commodity with per-type
 * counts and a symbol prefix, and also the original request. Cloning an instrument must not share
 * its dialect collection. Search conditions are read back through the layout the category cache
 * uses, with a leading version byte. Symbol search rows keep the boxed type of each cell, and the
 * serialization factory gives an option back as an option once the message types are registered.
 */
using System;
using System.Linq;
using NUnit.Framework;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Metadata;
using QUAREVIA.Market.Domain.Data.Metadata.Streaming;
using QUAREVIA.Market.Domain.Metadata.Instrument;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using QUAREVIA.Market.Domain.Metadata.SymbolSearch;
using QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums;

namespace MarketDomain.Tests
{
    /// <summary>
    /// Metadata travels between the metadata server and the client, and the client keeps it in
    /// its metadata and category caches, so every message reads back as it was written.
    /// </summary>
    [TestFixture]
    public class MetadataProtocolTests
    {
        /// <summary>
        /// Every write and read in this fixture passes this one version, so each pair encodes and
        /// decodes the same layout.
        /// </summary>
        private const byte VERSION = 1;

        [Test]
        public void ResolutionResponseKeepsInstrumentKindsAndLegs()
        {
            var future = new FutureInstrumentMetadata
            {
                InstrumentId = 10,
                FullName = "F.US.EPZ23",
                CommodityId = 4,
                SymbolPrefixId = 7,
                CSpecType = CSpecType.Futures,
                InstrumentType = InstrumentType.Futures,
                IsMostActive = true,
                ExpirationDateTime = new DateTime(2023, 12, 15, 0, 0, 0, DateTimeKind.Utc),
            };
            // A leg with weight -1m; the assertion below checks that the negative decimal weight
            // is read back.
            future.StrategyLegsList.Add(new StrategyMetadata(11, 1, -1m));
            // Adds a dialect under key 3, and the read-back future is asked for key 3 to get
            // "ESZ3".
            future.ApplyDialectSymbolMetadata(3, new DialectSymbolMetadata(3, "ESZ3", "ES"));
            var option = new OptionInstrumentMetadata { InstrumentId = 20, FullName = "C.US.EPZ234500", UnderlyingInstrumentId = 10, StrikePrice = 4500 };
            var commodity = new CommodityMetadata { CommodityId = 4, CommodityType = TickerPlantCommodityType.Normal, CurrencyId = 1 };
            // Only the futures count is set; the read-back commodity then gives 5 for futures and
            // null for options.
            commodity.InstrumentsCounts[InstrumentType.Futures] = 5;

            var metadata = new MetadataContainer();
            metadata.Instruments.Add(future.InstrumentId, future);
            metadata.Instruments.Add(option.InstrumentId, option);
            metadata.Commodities.Add(commodity.CommodityId, commodity);
            metadata.PrefixMetadatas.Add(7, new PrefixMetadata { SymbolPrefixKey = 7, SymbolPrefix = "EP" });
            // The request is kept so the read-back response item can be compared with it, which
            // relies on request items comparing by value.
            var request = new ResolutionRequestItem("EPZ23", SymbolType.DataDistribution, InstrumentResolutionMode.Normal, 1.0,
                SubscriptionLevel.MarketByOrder, 0, false, null, null);
            var item = new ResolutionResponseItem(request, InstrumentResolutionErrorLevel.None, SubscriptionErrorLevel.None, 10, 0,
                ResolutionResponseFlags.ContinuousResultOnResolutionByRelativeOrder);
            var response = new BatchInstrumentResolutionResponse(metadata, 1, 1, new[] { item });

            var read = new BatchInstrumentResolutionResponse();
            // Deserializes into a fresh response from the bytes the original produced at the same
            // version.
            read.Deserialize(VERSION, new BitReader(response.Serialize(VERSION).Bytes));

            // The cast succeeds only if instrument 10 is rebuilt as a future and not as a plain
            // instrument.
            var readFuture = (IFutureInstrumentMetadata)read.GetInstrument(10);
            Assert.AreEqual("F.US.EPZ23", readFuture.FullName);
            Assert.IsTrue(readFuture.IsMostActive);
            Assert.AreEqual(-1m, readFuture.StrategyLegsList.Single().LegWeight);
            Assert.AreEqual("ESZ3", readFuture.GetDialectSymbolMetadata(3).DisplayName);
            // The strike was set as 4500 and is compared with 4500.0, and the option must come
            // back as an option for the cast to work.
            Assert.AreEqual(4500.0, ((IOptionInstrumentMetadata)read.Metadata.Instruments[20]).StrikePrice);
            Assert.AreEqual(5, read.Metadata.Commodities[4].InstrumentsCountOfType(InstrumentType.Futures));
            // A count that was never set reads back as null, not 0.
            Assert.IsNull(read.Metadata.Commodities[4].InstrumentsCountOfType(InstrumentType.Options));
            Assert.AreEqual("EP", read.Metadata.PrefixMetadatas[7].SymbolPrefix);
            Assert.AreEqual(request, read.ResponseItems.Single().RequestItem);
            Assert.AreEqual(ResolutionResponseFlags.ContinuousResultOnResolutionByRelativeOrder, read.ResponseItems.Single().ResponseFlags);
        }

        [Test]
        public void ClonedInstrumentTakesDialectsWithoutChangingTheOriginal()
        {
            var instrument = new InstrumentMetadata { InstrumentId = 1, FullName = "S.US.ABC" };

            // The clone is made through ICloneable.
            var clone = (IInstrumentMetadata)((ICloneable)instrument).Clone();
            clone.ApplyDialectSymbolMetadata(2, new DialectSymbolMetadata(2, "ABC", "ABC"));

            // The original still has no dialect 2, so the clone got its own dialect collection,
            // and the second check shows it holds exactly one entry.
            Assert.IsNull(instrument.GetDialectSymbolMetadata(2));
            Assert.AreEqual(1, clone.DialectSymbolMetadatas.Count);
        }

        [Test]
        public void SearchConditionsReadBackFromTheCategoryCacheLayout()
        {
            // The modification time is UTC, and the first assertion below checks that its Kind is
            // still UTC after the round trip.
            var conditions = new SearchConditionsResponse(new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc),
                new CategoryMetadata[]
                {
                    new CategoryMetadata(1, null, "Futures", false),
                    new ExchangeCategoryMetadata(2, 1, "CME", true, 31, ExchangeDisplayType.Greyed),
                },
                new[] { new FilterMetadata(5, "Enabled") }, 2, "-.");

            // The category cache writes a version byte and then the response's bytes.
            var writer = new BitWriter();
            // Writes the version byte first and then the serialized response as a byte array, in
            // the order the category cache uses.
            writer.WriteByte(1);
            writer.WriteByteArray(conditions.Serialize(VERSION).Bytes);
            var reader = new BitReader(writer.Bytes);
            // The version byte is read off first, so the constructor below starts at the
            // response's bytes.
            reader.ReadByte();
            var read = new SearchConditionsResponse(VERSION, reader);

            Assert.AreEqual(DateTimeKind.Utc, read.CategoriesModificationTime.Kind);
            Assert.IsFalse(read.CategoriesAreUpToDate);
            // The second category was written as an exchange category, and the cast checks that it
            // keeps that subtype and its extra fields.
            var exchange = (ExchangeCategoryMetadata)read.Categories[1];
            Assert.AreEqual(1, exchange.ParentCategoryId);
            Assert.AreEqual(31, exchange.ExchangeId);
            Assert.AreEqual(ExchangeDisplayType.Greyed, exchange.ExchangeDisplayType);
            Assert.AreEqual("Enabled", read.Filters.Single().Name);
            Assert.AreEqual(2, read.MinSearchStringLength);
        }

        [Test]
        public void SymbolSearchRowsKeepTheirFieldTypes()
        {
            var fields = new[]
            {
                new SymbolPropertyMetadata("Symbol", FieldType.String, "Symbol", 80, true, true),
                new SymbolPropertyMetadata("ExchangeKey", FieldType.Integer, "Exchange", 40, false, false),
                new SymbolPropertyMetadata("Price", FieldType.Decimal, "Price", 40, true, false),
            };
            // Row cells mix a string, an int, a double and a null, and categories 1 and 2 are
            // attached to the response.
            var response = new SymbolSearchResponse(SymbolSearchStatus.MoreData, null, fields,
                new[] { new object[] { "EP", 31, 4500.25 }, new object[] { "ZN", 32, null } }, new[] { 1, 2 });

            var read = new SymbolSearchResponse();
            read.Deserialize(VERSION, new BitReader(response.Serialize(VERSION).Bytes));

            Assert.AreEqual(SymbolSearchStatus.MoreData, read.Status);
            // The casts check that each boxed type is preserved: 31 stays an int, 4500.25 stays a
            // double, and the missing price stays null.
            Assert.AreEqual(31, (int)read.Symbols[0][1]);
            Assert.AreEqual(4500.25, (double)read.Symbols[0][2]);
            Assert.IsNull(read.Symbols[1][2]);
            Assert.IsTrue(read.Categories.Contains(2));
        }

        [Test]
        public void MetadataCacheEntryReadsBackAsTheSameKindOfInstrument()
        {
            // Registers the message types before SerializationFactory has to recreate an object
            // from its bytes.
            MessageRegistrator.RegisterMessages();
            IInstrumentMetadata option = new OptionInstrumentMetadata { InstrumentId = 20, FullName = "C.US.EPZ234500", StrikePrice = 4500 };

            // The metadata cache stores each object as a serialization object of its own.
            var writer = SerializationFactory.SerializeObject(0, SerializationFactory.NewSerializationObject(option));
            var read = SerializationFactory.DeserializeObject(new BitReader(writer.Bytes)).SerializationData as IInstrumentMetadata;

            // Typed as IInstrumentMetadata, it must still come back as an option, so the concrete
            // kind goes into the bytes.
            Assert.IsInstanceOf<IOptionInstrumentMetadata>(read);
            Assert.AreEqual("C.US.EPZ234500", read.FullName);
            // Registration also covers the metadata container message type.
            Assert.IsTrue(SerializationFactory.IsRegistered(MetadataMessageType.MetadataContainer));
        }
    }
}
