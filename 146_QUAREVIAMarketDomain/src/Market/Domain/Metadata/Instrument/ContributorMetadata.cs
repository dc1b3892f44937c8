/*
 * Holds a contributor's id, name and description together with its exchange contributor entries,
 * and writes them to or reads them from a bit archive. The order is fixed: id, name, description,
 * then the entry list. Each entry writes and reads itself through ExchangeContributor's Write and
 * Read. Neither method reads its version argument.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;

namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// Metadata of a contributor as the metadata server sends it.
    /// </summary>
    public class ContributorMetadata : IContributorMetadata
    {
        /// <summary>
        /// Callers add entries through ExchangeContributors. Deserialize replaces this with a new
        /// list, so a reference taken earlier no longer tracks this object.
        /// </summary>
        private List<ExchangeContributor> _exchangeContributors = new List<ExchangeContributor>();

        /// <summary>
        /// Creates empty metadata.
        /// </summary>
        public ContributorMetadata()
        {
        }

        /// <summary>
        /// Creates the metadata from an archive written by <see cref="Serialize"/>.
        /// </summary>
        public ContributorMetadata(byte version, IBitReader reader)
        {
            Deserialize(version, reader);
        }

        /// <inheritdoc/>
        public int ContributorId { get; set; }

        /// <inheritdoc/>
        public string Name { get; set; }

        /// <inheritdoc/>
        public string Description { get; set; }

        /// <inheritdoc/>
        public IList<ExchangeContributor> ExchangeContributors
        {
            get { return _exchangeContributors; }
        }

        /// <inheritdoc/>
        public IBitWriter Serialize(byte version)
        {
            var archive = new BitWriter();
            archive.WriteInt32(ContributorId);
            archive.WriteNullableString(Name);
            archive.WriteNullableString(Description);
            archive.WriteListOfT((writer, item) => item.Write(writer), _exchangeContributors);
            return archive;
        }

        /// <inheritdoc/>
        public void Deserialize(byte version, IBitReader reader)
        {
            ContributorId = reader.ReadInt32();
            Name = reader.ReadNullableString();
            Description = reader.ReadNullableString();
            // ExchangeContributor.Read is passed as the reader for each item, mirroring the
            // item.Write call that Serialize makes.
            _exchangeContributors = reader.ReadListOfT(ExchangeContributor.Read);
        }
    }
}
