using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// Asks the symbol search server for the symbols matching a search term in the given
    /// categories, with the given filters, telling it which exchanges the user is enabled for.
    /// </summary>
    public sealed class SymbolSearchRequest : MetadataMessage
    {
        /// <summary>
        /// Creates an empty request, to be read from an archive.
        /// </summary>
        public SymbolSearchRequest()
        {
        }

        /// <summary>
        /// Creates the request.
        /// </summary>
        public SymbolSearchRequest(string searchTerm, IEnumerable<int> categories, IEnumerable<int> filters,
            IEnumerable<int> realTimeExchanges, IEnumerable<int> endOfDayDataEnabledExchanges)
        {
            SearchTerm = searchTerm;
            Categories = categories.ToList();
            Filters = filters.ToList();
            RealTimeExchanges = realTimeExchanges.ToList();
            EndOfDayDataEnabledExchanges = endOfDayDataEnabledExchanges.ToList();
        }

        /// <summary>Gets the search term.</summary>
        public string SearchTerm { get; private set; }

        /// <summary>Gets the ids of the categories to search.</summary>
        public IList<int> Categories { get; private set; }

        /// <summary>Gets the ids of the filters to apply.</summary>
        public IList<int> Filters { get; private set; }

        /// <summary>Gets the exchanges the user has real-time data of.</summary>
        public IList<int> RealTimeExchanges { get; private set; }

        /// <summary>Gets the exchanges the user has delayed or end-of-day data of.</summary>
        public IList<int> EndOfDayDataEnabledExchanges { get; private set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "SymbolSearchRequest('" + SearchTerm + "')";
        }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteNullableString(SearchTerm);
            archive.WriteIntList(Categories);
            archive.WriteIntList(Filters);
            archive.WriteIntList(RealTimeExchanges);
            archive.WriteIntList(EndOfDayDataEnabledExchanges);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            SearchTerm = archive.ReadNullableString();
            Categories = archive.ReadIntList();
            Filters = archive.ReadIntList();
            RealTimeExchanges = archive.ReadIntList();
            EndOfDayDataEnabledExchanges = archive.ReadIntList();
        }
    }
}
