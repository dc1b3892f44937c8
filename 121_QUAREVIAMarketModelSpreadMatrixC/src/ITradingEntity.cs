/*
 * Represents one outright or spread, as returned by ISpreadMatrixModel.GetOutright and GetSpread.
 * It offers quote dispatchers for native, synthetic, mixed and net-change prices. It also offers
 * trading data dispatchers for native and synthetic trading. Events report metadata changes,
 * finished symbol resolution and pending data.
 */
using System;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    public interface ITradingEntity
    {
        TradingEntityType Type{ get; }
        bool IsDataInRequest { get; }
        event EventHandler<EventArgs> IsDataInRequestChanged;

        event EventHandler MetadataChanged;
        event EventHandler<EventArgs> SymbolsResolutionFinished;

        /// <summary>
        /// Gets the instrument type. Supported only for the spreads.
        /// </summary>
        InstrumentTypes InstrumentType { get; }

        IQuoteDispatcher NativeQuoteDispatcher { get; }
        IQuoteDispatcher SyntheticQuoteDispatcher { get; }
        IQuoteDispatcher MixedQuoteDispatcher { get; }
        IQuoteDispatcher NetChangeQuoteDispatcher { get; }

        ITradingDataDispatcher NativeTradingDataDispatcher { get; }
        ITradingDataDispatcher SyntheticTradingDataDispatcher { get; }

        void SetTradingMode();
        void ResetTradingMode();

        bool IsUserEnteredNetChange { get; }
    }
}
