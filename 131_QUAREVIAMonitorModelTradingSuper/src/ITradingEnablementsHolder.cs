using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
{
	public interface ITradingEnablementsHolder
	{
		/// <summary>
		/// Indicates whether trading is enabled or not.
		/// </summary>
		bool IsTradingEnabled { get; }

		/// <summary>
		/// Indicates whether entering new orders is permitted.
		/// </summary>
		bool IsOrderPlacementEnabled { get; }

		/// <summary>
		/// Indicates whether modifying orders is permitted.
		/// </summary>
		bool IsOrderModificationEnabled { get; }

		/// <summary>
		/// Indicates whether cancelling orders is permitted.
		/// </summary>
		bool IsOrderCancellationEnabled { get; }

		/// <summary>
		/// Current selected account for trading.
		/// </summary>
		AccountId AccountId { get; }

		/// <summary>
		/// Indicates whether user is connected to trading service
		/// </summary>
		bool IsConnectionEstablished { get; }

		/// <summary>
		/// Per-symbol check, separate from the global flags above. A symbol can be disabled while
		/// trading is enabled overall.
		/// </summary>
		bool IsSymbolEnabled(SymbolId symbolId);

		/// <summary>
		/// Tracks whether trading columns exist; ITradingSupervisor.OnTradingEnablementChanged is
		/// called when they are enabled or disabled.
		/// </summary>
		bool HasTradingColumns { get; }
	}
}
