/*
 * Declares storage of user-entered string values keyed by symbol, distance and user value entity.
 * It also lists the entities and looks up their specifications.
 */
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    public interface IUserValueEntityManager
    {
        IEnumerable<UserValueEntityId> GetUserValueEntities();
        /// <summary>
        /// The nullable return lets a key that has no stored value return null.
        /// </summary>
        string? GetUserValue(SymbolId symbolId, int distance, UserValueEntityId userValueEntityId);
        void SetUserValue(SymbolId symbolId, int distance, UserValueEntityId userValueEntityId, string userValue);
        UserValueEntitySpecification? GetUserValueSpecification(UserValueEntityId userValueEntityId);
    }
}
