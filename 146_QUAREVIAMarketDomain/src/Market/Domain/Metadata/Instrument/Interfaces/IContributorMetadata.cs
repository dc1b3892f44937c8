using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces
{
    /// <summary>
    /// Metadata of a contributor of quotes.
    /// </summary>
    public interface IContributorMetadata : ISerializable
    {
        /// <summary>Gets the contributor id.</summary>
        int ContributorId { get; }

        /// <summary>Gets the name.</summary>
        string Name { get; }

        /// <summary>Gets the description.</summary>
        string Description { get; }

        /// <summary>Gets the ids the contributor has at each exchange.</summary>
        IList<ExchangeContributor> ExchangeContributors { get; }
    }
}
