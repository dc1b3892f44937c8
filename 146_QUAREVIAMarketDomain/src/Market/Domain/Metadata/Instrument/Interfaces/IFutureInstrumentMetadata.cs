using System;
using System.Collections.Generic;

namespace QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces
{
    /// <summary>
    /// Metadata of a futures contract or futures strategy.
    /// </summary>
    public interface IFutureInstrumentMetadata : IInstrumentMetadata
    {
        /// <summary>Gets the expiration date.</summary>
        DateTime ExpirationDate { get; }

        /// <summary>Gets the first notice date.</summary>
        DateTime FirstNoticeDate { get; }

        /// <summary>Gets whether this is the most active contract of its commodity.</summary>
        bool IsMostActive { get; }

        /// <summary>Gets the instrument ids of the bonds deliverable against the contract.</summary>
        IEnumerable<int> DeliverableBondKeys { get; }

        /// <summary>Gets the legs of a strategy; empty for an outright.</summary>
        IList<StrategyMetadata> StrategyLegsList { get; }
    }
}
