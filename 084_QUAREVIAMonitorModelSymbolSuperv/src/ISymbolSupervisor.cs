/*
 * Declares the symbol supervisor's lookup contract: counts, membership tests, and lookups of
 * symbol ids, symbol specifications, bar build specifications and session associations, keyed by
 * SymbolId or by association Guid. Beyond archive serialization and disposal, it exposes two more
 * ways to deserialize.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.SymbolSupervisor
{
    public interface ISymbolSupervisor : IArchiveSerializable, IDisposable
    {
        IBarBuildSpecification DefaultBarBuildSpecification
        {
            get;
        }
        int SymbolsCount
        {
            get;
        }

        int GetSymbolsInProgressCount();
        ISymbolSessionAssociation GetAssociation(SymbolId symbolId);
        IBarBuildSpecification GetBarBuildSpecification(SymbolId symbolId);
        /// <summary>
        /// A symbol is matched together with a bar build specification; the supervisor uses this
        /// pair to refuse adding a duplicate entry.
        /// </summary>
        bool ContainsSymbol(string symbol, IBarBuildSpecification barBuildSpecification);
        bool ContainsSymbolId(SymbolId symbolId);
        IEnumerable<SymbolId> GetSymbolIds(Guid associationId);
        IList<SymbolId> GetSymbolIds();
        IList<SymbolId> GetResolvedSymbolIds();
        void DeserializeUnversioned(IBitReader archive);
        SymbolSpecification GetSymbolSpecification(SymbolId symbolId);
        IBarBuildSpecification GetSymbolBarBuildSpecification(SymbolId symbolId);
        IList<SymbolSpecification> GetSymbolSpecifications();
        void SymbolMapDeserialize(IBitReader archive);
    }
}
