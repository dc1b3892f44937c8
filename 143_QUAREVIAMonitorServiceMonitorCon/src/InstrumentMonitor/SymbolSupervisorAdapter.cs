/*
 * Treats a symbol supervisor as if it held a single symbol, using the first id in its list as that
 * symbol. The specification is looked up from that id. Both properties return null when the
 * supervisor holds no symbols, and every read queries the supervisor again.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor
{
	using System.Collections.Generic;

	using QUAREVIA.Monitor.Domain.Data;
	using QUAREVIA.Monitor.Domain.Data.Identifiers;
	using QUAREVIA.Monitor.Model.SymbolSupervisor;

	/// <summary>
	/// Supports getting information from <see cref="SymbolSupervisor"/> for one symbol.
	/// </summary>
	internal sealed class SymbolSupervisorAdapter
	{
		private readonly ISymbolSupervisor _symbolSupervisor;

		public SymbolSupervisorAdapter(ISymbolSupervisor symbolSupervisor)
		{
			_symbolSupervisor = symbolSupervisor;
		}

		public SymbolId SymbolId
		{
			get
			{
				IList<SymbolId> symbolIds = _symbolSupervisor.GetSymbolIds();

				if (symbolIds.Count == 0)
				{
					return null;
				}

				return symbolIds[0];
			}
		}

		public SymbolSpecification SymbolSpecification
		{
			get
			{
				// SymbolId is read once here, so this lookup fetches the id list a single time.
				var symbolId = SymbolId;

				if (symbolId != null)
				{
					return _symbolSupervisor.GetSymbolSpecification(symbolId);
				}
				else
				{
					return null;
				}
			}
		}
	}
}
