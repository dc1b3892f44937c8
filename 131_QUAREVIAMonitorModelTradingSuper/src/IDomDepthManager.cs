/*
 * Answers two per-symbol queries: the numeric DOM depth and the DomDepthMode in effect.
 */
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
{
	public interface IDomDepthManager
	{
		int GetDomDepth(SymbolId symbolId);

		DomDepthMode GetDomDepthMode(SymbolId symbolId);
	}
}
