// Stand-in for the IMS (instrument metadata server): the data it serves, read from its data file.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

using QUAREVIA.Market.Domain.Metadata.Instrument;
using QUAREVIA.Market.Domain.Metadata.SymbolSearch;
using QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums;

namespace QUAREVIA.ImsServer
{
    /// <summary>
    /// Symbol prefixes, commodities and futures of the data file (elements <c>prefix</c>,
    /// <c>commodity</c> and <c>instrument</c> of <c>imsData</c>).
    /// </summary>
    public sealed class ImsData
    {
        /// <summary>Reads the data file <paramref name="fileName"/>.</summary>
        public ImsData(string fileName)
        {
            var document = new XmlDocument { XmlResolver = null };
            document.Load(fileName);

            Prefixes = document.GetElementsByTagName("prefix").Cast<XmlElement>().Select(element => new PrefixMetadata
            {
                SymbolPrefixKey = integer(element, "id"),
                SymbolPrefix = element.GetAttribute("symbol"),
                QUAREVIACountryCode = element.GetAttribute("country"),
                Description = element.GetAttribute("description"),
            }).ToList();

            Commodities = document.GetElementsByTagName("commodity").Cast<XmlElement>().Select(element => new CommodityMetadata
            {
                CommodityId = integer(element, "id"),
                ExchangeId = integer(element, "exchange"),
                CurrencyId = integer(element, "currency"),
                CountryCode = element.GetAttribute("country"),
                MinTickSize = number(element, "tickSize"),
            }).ToList();

            Instruments = document.GetElementsByTagName("instrument").Cast<XmlElement>().Select(element => new FutureInstrumentMetadata
            {
                InstrumentId = integer(element, "id"),
                DisplayName = element.GetAttribute("symbol"),
                FullName = element.GetAttribute("fullName"),
                Description = element.GetAttribute("description"),
                SymbolPrefixId = integer(element, "prefix"),
                CommodityId = integer(element, "commodity"),
                QUAREVIASymbolPrefix = Prefixes.Single(prefix => prefix.SymbolPrefixKey == integer(element, "prefix")).SymbolPrefix,
                CSpecType = CSpecType.Futures,
                CSpecTypeCode = "F",
                InstrumentType = InstrumentType.Futures,
                CalculatedTickSize = number(element, "tickSize"),
                ContractScale = (byte)integer(element, "scale"),
                CanTransmit = true,
                ExpirationDateTime = DateTime.SpecifyKind(DateTime.Parse(element.GetAttribute("expiration"), CultureInfo.InvariantCulture), DateTimeKind.Utc),
            }).ToList();
            ModificationTime = File.GetLastWriteTimeUtc(fileName);
            ExchangeNames = document.GetElementsByTagName("exchange").Cast<XmlElement>()
                .ToDictionary(element => integer(element, "id"), element => element.GetAttribute("name"));
            Categories = document.GetElementsByTagName("category").Cast<XmlElement>()
                .Select(element => new CategoryMetadata(integer(element, "id"), null, element.GetAttribute("name"), element.GetAttribute("searchable") == "1"))
                .ToList();
            Filters = document.GetElementsByTagName("filter").Cast<XmlElement>()
                .Select(element => new FilterMetadata(integer(element, "id"), element.GetAttribute("name")))
                .ToList();
        }

        /// <summary>When the data file was last changed (UTC).</summary>
        public DateTime ModificationTime { get; private set; }

        /// <summary>The names of the exchanges by their ids (elements <c>exchange</c>).</summary>
        public IDictionary<int, string> ExchangeNames { get; private set; }

        /// <summary>The symbol search categories (elements <c>category</c>).</summary>
        public IList<CategoryMetadata> Categories { get; private set; }

        /// <summary>The symbol search filters (elements <c>filter</c>).</summary>
        public IList<FilterMetadata> Filters { get; private set; }

        /// <summary>The symbol prefixes.</summary>
        public IList<PrefixMetadata> Prefixes { get; private set; }

        /// <summary>The commodities.</summary>
        public IList<CommodityMetadata> Commodities { get; private set; }

        /// <summary>The instruments (futures).</summary>
        public IList<FutureInstrumentMetadata> Instruments { get; private set; }

        private static int integer(XmlElement element, string name)
        {
            return int.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture);
        }

        private static double number(XmlElement element, string name)
        {
            return double.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture);
        }
    }
}
