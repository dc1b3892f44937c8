/*
 * Gives the portfolio monitor a single entry point to the trading subsystem. Besides enabled and
 * started state, it hands out the managers for notifications, order price highlighting, detailed
 * DOM and DOM compression. It also returns per-symbol price calculators chosen by PriceType.
 * Trading entities are listed and described by id. Outputs and order states are looked up per
 * entity, symbol and distance, with nullable results. It also supplies launch hints for the
 * detailed DOM view and refreshes notifications on request.
 */
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    /// <summary>
    /// Interface for encapsulate trading subsystem and make access to it more clean.
    /// </summary>
    internal interface ITradingController
    {
        bool IsTradingEnabled { get; }
        bool IsStarted { get; }

        #region Assemblage
        IVisualTradingNotificationsManager VisualTradingNotificationsManager { get; }
        Monitor.Service.MonitorController.PortfolioMonitor.DataSource.IOrderPriceHighlightingManager OrderPriceHighlightingManager { get; }
        Monitor.Service.MonitorController.PortfolioMonitor.DataSource.DetailedDomManager DetailedDomManager { get; }
        Monitor.Service.MonitorController.PortfolioMonitor.DataSource.DomCompressionModeManager DomCompressionModeManager { get; }

        IContractCustomPriceCalculator GetPriceCalculator(SymbolId symbolId, PriceType priceType);
        #endregion

        #region Assignment
        ICollection<TradingEntityId> GetTradingEntityIds();
        TradingEntitySpecification GetTradingEntitySpecification(TradingEntityId tradingEntityId);

        /// <summary>
        /// T is restricted to reference types so that a missing output can be returned as null.
        /// </summary>
        T? GetTradingOutput<T>(TradingEntityId tradingEntityId, SymbolId symbolId, int distance) where T : class;
        IOrderTypeSuppressionDistanceOutput? GetOrderTypeSuppressionDistanceOutput(SymbolId symbolId);
        ReadOnlyCollection<IOrderState>? GetOrderStates(TradingEntityId tradingEntityId, SymbolId symbolId, int distance);
        #endregion

        DetailedDomLaunchHints GetDetailedDomViewLaunchHints();

        void UpdateNotifications();
    }
}
