/*
 * Supplies the DOM compression mode for a symbol, queried per SymbolId.
 */
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
{
	public interface IDomCompressionModeManager
	{
		DomCompressionMode GetDomCompressionMode(SymbolId symbolId);
	}
}
