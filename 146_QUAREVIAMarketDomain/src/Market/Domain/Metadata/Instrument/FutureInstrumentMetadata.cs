/*
 * Carries the futures fields that base instrument metadata lacks: expiry, first notice date,
 * most-active flag, deliverable bond ids and strategy legs. It overrides WriteFields and
 * ReadFields, each calling the base first and then handling its own fields in one fixed order, so
 * the two methods must change together.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;

namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// Metadata of a futures contract or futures strategy.
    /// </summary>
    public class FutureInstrumentMetadata : InstrumentMetadata, IFutureInstrumentMetadata
    {
        /// <summary>
        /// Starts empty so that new metadata never exposes null lists; ReadFields replaces both
        /// lists outright.
        /// </summary>
        private List<int> _deliverableBondKeys = new List<int>();
        private List<StrategyMetadata> _strategyLegsList = new List<StrategyMetadata>();

        /// <summary>
        /// Creates empty metadata.
        /// </summary>
        public FutureInstrumentMetadata()
        {
        }

        /// <summary>
        /// Creates the metadata from an archive written by <see cref="InstrumentMetadata.Serialize"/>.
        /// </summary>
        public FutureInstrumentMetadata(byte version, IBitReader reader)
            : base(version, reader)
        {
        }

        /// <inheritdoc/>
        public DateTime ExpirationDate { get; set; }

        /// <inheritdoc/>
        public DateTime FirstNoticeDate { get; set; }

        /// <inheritdoc/>
        public bool IsMostActive { get; set; }

        /// <summary>Gets the ids of the deliverable bonds; add to the list to set them.</summary>
        public IList<int> DeliverableBondKeys
        {
            // Returns the field itself, so a reference taken before ReadFields still points at the
            // old list afterwards.
            get { return _deliverableBondKeys; }
        }

        /// <summary>
        /// Returns the same list as the public property, typed only as an enumerable.
        /// </summary>
        IEnumerable<int> IFutureInstrumentMetadata.DeliverableBondKeys
        {
            get { return _deliverableBondKeys; }
        }

        /// <inheritdoc/>
        public IList<StrategyMetadata> StrategyLegsList
        {
            get { return _strategyLegsList; }
        }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            // Base fields come first. The fields after them must match ReadFields order exactly:
            // two dates, the flag, the bond ids, then the legs.
            base.WriteFields(archive, version);
            archive.WriteDateTime(ExpirationDate);
            archive.WriteDateTime(FirstNoticeDate);
            archive.WriteBool(IsMostActive);
            archive.WriteIntList(_deliverableBondKeys);
            // Each leg writes its own fields; StrategyMetadata.Read on the reading side must
            // consume exactly what Write produces.
            archive.WriteListOfT((writer, item) => item.Write(writer), _strategyLegsList);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            base.ReadFields(archive, version);
            ExpirationDate = archive.ReadDateTime();
            FirstNoticeDate = archive.ReadDateTime();
            IsMostActive = archive.ReadBool();
            _deliverableBondKeys = archive.ReadIntList();
            _strategyLegsList = archive.ReadListOfT(StrategyMetadata.Read);
        }
    }
}
