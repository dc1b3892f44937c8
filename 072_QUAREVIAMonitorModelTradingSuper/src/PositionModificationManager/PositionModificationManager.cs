/*
 * Carries out liquidate and reverse requests for a symbol on the enabled trading account. Each
 * method logs, then checks that the symbol id is present, trading is enabled, the account is valid
 * and the symbol is enabled. It then resolves the full symbol, converts the speculation type and
 * hands the request to the position manager with its own placement interface id. Failures of the
 * three caught types are logged and rethrown via ExceptionUtils.CreateAndLog.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using System;
using OrderSpeculationType = QUAREVIA.Monitor.Domain.Data.OrderSpeculationType;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PositionModificationManager
{
    /// <summary>
    /// Holds no state of its own beyond the three collaborators; enablement is read fresh on each
    /// call.
    /// </summary>
    internal sealed class PositionModificationManager : IPositionModificationManager
    {
        private readonly ITradingEnablementsHolder _tradingEnablementsHolder;
        private readonly IPositionManager _positionManager;
        private readonly ISymbolSupervisor _symbolSupervisor;

        public PositionModificationManager(ITradingEnablementsHolder tradingEnablementsHolder, IPositionManager positionManager, ISymbolSupervisor symbolSupervisor)
        {
            _tradingEnablementsHolder = tradingEnablementsHolder.EnsureArgumentNotNull(nameof(tradingEnablementsHolder));
            _positionManager = positionManager.EnsureArgumentNotNull(nameof(positionManager));
            _symbolSupervisor = symbolSupervisor.EnsureArgumentNotNull(nameof(symbolSupervisor));
        }

        public void LiquidatePosition(SymbolId symbolId, OrderSpeculationType orderSpeculationType)
        {
            // Declared outside the try so the catch messages can include it; it stays null if a
            // check or the symbol lookup fails first.
            String symbol=null;
            try
            {
                Log.Info("[PositionModificationManager.LiquidatePosition] Start to liquidation position.");
                symbolId.VerifyArgumentNotNull(nameof(symbolId));
                // Checks run in this order, so a disabled trading flag is reported before an
                // invalid account or a disabled symbol.
                QUAREVIAUtils.Verify(_tradingEnablementsHolder.IsTradingEnabled, "Trading is not enabled.");
                QUAREVIAUtils.Verify(_tradingEnablementsHolder.AccountId.IsValid(), "Invalid trading account.");
                QUAREVIAUtils.Verify(_tradingEnablementsHolder.IsSymbolEnabled(symbolId), "Trading is not enabled for the SymbolId {0}.", symbolId);

                // The position manager works on the full symbol text, not the SymbolId.
                symbol = _symbolSupervisor.GetSymbolSpecification(symbolId).FullSymbol;
                // Converts the monitor's speculation type to the one the position manager takes.
                var speculationType = OrdersUtility.Convert(orderSpeculationType);
                // Liquidations are tagged with interface id TSW7; reversals use TSW8.
                _positionManager.LiquidatePosition(symbol, _tradingEnablementsHolder.AccountId, speculationType, OrderPlacementInterfaceId.TSW7);
                Log.Info("[PositionModificationManager.LiquidatePosition] Position liquidated.");
            }
            catch (OrdPosTrkException exc)
            {
                throw ExceptionUtils.CreateAndLog(exc, nameof(PositionModificationManager), nameof(LiquidatePosition),
                    "Exception during liquidating position. Symbol: {0}.", symbol);
            }
            catch (InvalidOperationException exc)
            {
                throw ExceptionUtils.CreateAndLog(exc, nameof(PositionModificationManager), nameof(LiquidatePosition),
                    "Invalid operation exception during liquidating position. Symbol: {0}.", symbol);
            }
            catch (ArgumentNullException exc)
            {
                // Unlike the other two, this message omits the symbol.
                throw ExceptionUtils.CreateAndLog(exc, nameof(PositionModificationManager), nameof(LiquidatePosition),
                    "Argument not null exception during liquidating position.");
            }
        }

        public void ReversePosition(SymbolId symbolId, OrderSpeculationType orderSpeculationType)
        {
            // As in LiquidatePosition, kept outside the try for the catch messages and null until
            // the lookup succeeds.
            String symbol=null;
            try
            {
                Log.Info("[PositionModificationManager.ReversePosition] Start to reversion position.");
                symbolId.VerifyArgumentNotNull(nameof(symbolId));

                QUAREVIAUtils.Verify(_tradingEnablementsHolder.IsTradingEnabled, "Trading is not enabled.");
                QUAREVIAUtils.Verify(_tradingEnablementsHolder.AccountId.IsValid(), "Invalid trading account.");
                // Same checks as LiquidatePosition; here the message is interpolated before the
                // call rather than passed with format arguments.
                QUAREVIAUtils.Verify(_tradingEnablementsHolder.IsSymbolEnabled(symbolId),
                    $"Trading is not enabled for the SymbolId {symbolId}.");

                symbol = _symbolSupervisor.GetSymbolSpecification(symbolId).FullSymbol;
                var speculationType = OrdersUtility.Convert(orderSpeculationType);
                // The account id is read from the enablements holder again, the same one checked
                // above.
                _positionManager.ReversePosition(symbol, _tradingEnablementsHolder.AccountId, speculationType, OrderPlacementInterfaceId.TSW8);
                Log.Info("[PositionModificationManager.ReversePosition] Position reversed.");
            }
            catch (OrdPosTrkException exc)
            {
                throw ExceptionUtils.CreateAndLog(exc, nameof(PositionModificationManager), nameof(ReversePosition),
                    "Exception during reversing position. Symbol: {0}.", symbol);
            }
            catch (InvalidOperationException exc)
            {
                throw ExceptionUtils.CreateAndLog(exc, nameof(PositionModificationManager), nameof(ReversePosition),
                    "Invalid operation exception during reversing position. Symbol: {0}", symbol);
            }
            catch (ArgumentNullException exc)
            {
                throw ExceptionUtils.CreateAndLog(exc, nameof(PositionModificationManager), nameof(ReversePosition),
                    "Argument not null exception during reversing position.");
            }
        }
    }
}
