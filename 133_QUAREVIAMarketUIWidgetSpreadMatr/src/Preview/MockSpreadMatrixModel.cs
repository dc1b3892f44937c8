/*
 * Serves as an in-memory spread matrix model for previews, built from given commodity symbols and
 * per-commodity contract lists, and also acts as its own trade routing. Outright entities are
 * built lazily per commodity and cached, while spread entities are assembled from the contracts
 * that match each leg; both paths run under one lock. Instrument names and synthetic formulas
 * follow the leg count: two, three and four legs each have a fixed pattern, and any other count
 * gives an empty string. Market and limit orders are accepted and ignored, and most other routing
 * calls throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Exceptions;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using OrderSide = QUAREVIA.Market.Model.SpreadMatrixContract.OrderSide;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Preview
{
    /// <summary>
    /// Implements both the model and ITradeRouting, so GetTradeRouting can hand back this same
    /// instance.
    /// </summary>
    internal class MockSpreadMatrixModel : ISpreadMatrixModel, IDisposable, ITradeRouting
    {
        /// <summary>
        /// Decides whether the Best description tries the native suffix form before falling back to
        /// the short name.
        /// </summary>
        private readonly bool _isStrategyModel;
        private readonly string[] _commoditySymbols;
        /// <summary>
        /// Drives the parity check that makes native descriptions report failure on some calls when
        /// periodic generation is enabled.
        /// </summary>
        private readonly Random _randomGenerator = new Random();
        private readonly IDictionary<string, IList<IContractInfo>> _contractSymbols;
        /// <summary>
        /// Guards _outrights and _spreads, which are read and filled by getOutrights and GetSpread.
        /// </summary>
        private readonly object _syncRoot = new object();
        private readonly Dictionary<SpreadIdentity, ITradingEntity> _spreads;
        /// <summary>
        /// Keyed by commodity symbol; each list holds outrights in the same order as that
        /// commodity's contract list, and GetOutright relies on this to map a contract by position.
        /// </summary>
        private readonly Dictionary<string, List<ITradingEntity>> _outrights;
        private readonly bool _isPeriodicGenerationEnabled;
        private readonly ISpreadExpressionInfo _spreadExpressionInfo;

        /// <summary>
        /// Null checks cover only the three reference arguments; the arrays and the dictionary are
        /// stored as given.
        /// </summary>
        internal MockSpreadMatrixModel(string spreadExpression, string[] commoditySymbols, IDictionary<string, IList<IContractInfo>> contractSymbols, bool isPeriodicGenerationEnabled, bool isStrategyModel)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(spreadExpression, "spreadExpression");
            QUAREVIAUtils.VerifyArgumentNotNull(commoditySymbols, "commoditySymbols");
            QUAREVIAUtils.VerifyArgumentNotNull(contractSymbols, "contractSymbols");

            _commoditySymbols = commoditySymbols;
            _isStrategyModel = isStrategyModel;
            _outrights = new Dictionary<string, List<ITradingEntity>>();
            _spreads = new Dictionary<SpreadIdentity, ITradingEntity>();
            _contractSymbols = contractSymbols;
            _spreadExpressionInfo = new MockSpreadExpressionInfo(spreadExpression);
            _isPeriodicGenerationEnabled = isPeriodicGenerationEnabled;
            if (TradingPermissionsChanged != null)
            {
                TradingPermissionsChanged = null;
            }
            // Fixed to PositionLess for every instance, while OpenCloseType keeps its default
            // value.
            PositionTrackingType = PositionTrackingType.PositionLess;
            MockQuoteDispatcher.ResetPriceGenerator();
        }

        public bool IsPeriodicGenerationEnabled
        {
            get { return _isPeriodicGenerationEnabled; }
        }

        /// <summary>
        /// Reports no synthetic trading permissions, whatever the contracts.
        /// </summary>
        TradingPermissions ISpreadMatrixModel.SyntheticTradingPermissions
        {
            get { return TradingPermissions.None; }
        }

        ISpreadExpressionInfo ISpreadMatrixModel.SpreadExpressionInfo
        {
            get { return _spreadExpressionInfo; }
        }

        public string[] CommoditySymbols
        {
            get { return _commoditySymbols; }
        }

        public string GetCommodityDisplay(string commodity)
        {
            return commodity;
        }

        public IDictionary<string, IList<IContractInfo>> Contracts
        {
            get { return _contractSymbols; }
        }

        public PositionTrackingType PositionTrackingType { get; private set; }

        public OpenCloseType OpenCloseType { get; private set; }

        /// <summary>
        /// Picks a builder by descriptionType and returns whether the result is usable. For legs
        /// CLEZ7 and CLEF8 (commodity CLE, suffixes Z7 and F8): ShortName gives "Z7-F8", Full gives
        /// "CLEZ7-CLEF8", Native gives "CLES3Z7" and NativeSuffix gives "S3Z7".
        /// </summary>
        public bool CreateDescription(out string description, InstrumentDescriptionType descriptionType, params IContractInfo[] spreadLegs)
        {
            switch (descriptionType)
            {
                case InstrumentDescriptionType.Best:
                    {
                        // In a strategy model the native suffix is tried first; if that call
                        // reports false, its text is overwritten by the short name, so Best falls
                        // back instead of failing.
                        if (!_isStrategyModel || !CreateDescription(out description, InstrumentDescriptionType.NativeSuffix, spreadLegs))
                        {
                            description = buildShortName(spreadLegs);
                        }
                    }
                    break;

                case InstrumentDescriptionType.ShortName:
                    {
                        description = buildShortName(spreadLegs);
                    }
                    break;
                case InstrumentDescriptionType.Full:
                    {
                        description = buildFullName(spreadLegs);
                    }
                    break;

                case InstrumentDescriptionType.Native:
                    {
                        description = buildNativeName(spreadLegs);
                        // Native forms ignore whether the text is empty: with periodic generation
                        // off they always return true, otherwise the result depends on the parity
                        // of a random number.
                        return (_randomGenerator.Next() % 2 == 0 || !_isPeriodicGenerationEnabled);
                    }

                case InstrumentDescriptionType.NativeSuffix:
                    {
                        description = buildNativeNameSuffix(spreadLegs);
                        return (_randomGenerator.Next() % 2 == 0 || !_isPeriodicGenerationEnabled);
                    }
                default:
                    {
                        description = string.Empty;
                    }
                    break;
            }
            // Reached only by the non-native cases, which succeed exactly when text was built, so
            // a leg count outside two to four returns false with an empty description.
            return (description != string.Empty);
        }

        /// <summary>
        /// Validation happens inside getOutrights, which throws for a commodity not in
        /// CommoditySymbols; the contract is then found by scanning its commodity's contract list,
        /// and the outright at the same position is returned, or null when no ContractNumber
        /// matches.
        /// </summary>
        public ITradingEntity GetOutright(IContractInfo contract)
        {
            IList<ITradingEntity> outrights = getOutrights(contract.Commodity);
            IList<IContractInfo> contracts;
            if (!_contractSymbols.TryGetValue(contract.Commodity, out contracts))
            {
                return null;
            }

            int index = -1;
            foreach (var row in contracts)
            {
                index++;
                if (row.ContractNumber == contract.ContractNumber)
                {
                    return outrights[index];
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the outrights for a commodity on first request, one per contract row from that
        /// row's RowContract, and caches the list for later calls.
        /// </summary>
        private IList<ITradingEntity> getOutrights(string commoditySymbol)
        {
            lock (_syncRoot)
            {
                // Throws QUAREVIAException before any lookup when the symbol is not among the
                // commodity symbols, compared case-insensitively.
                checkSymbol(commoditySymbol);

                List<ITradingEntity> tradingEntities;
                if (!_outrights.TryGetValue(commoditySymbol, out tradingEntities))
                {
                    IList<IContractInfo> symbols;
                    if (!_contractSymbols.TryGetValue(commoditySymbol, out symbols))
                    {
                        // A symbol accepted by checkSymbol can still lack a contract series in the
                        // dictionary; that case throws here instead of caching an empty list.
                        throw new QUAREVIAException(string.Format("There is no symbol series for the specified commoditySymbol: {0}", commoditySymbol));
                    }

                    tradingEntities = new List<ITradingEntity>();
                    foreach (var row in symbols)
                    {
                        var outright = createOutright(commoditySymbol, row.RowContract);
                        tradingEntities.Add(outright);
                    }
                    _outrights[commoditySymbol] = tradingEntities;
                }

                return tradingEntities;
            }
        }

        /// <summary>
        /// Looks for an existing entity in _spreads under the lock and otherwise assembles one from
        /// the identity's legs through createSpread.
        /// </summary>
        public ITradingEntity GetSpread(SpreadIdentity spreadIdentity)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(spreadIdentity, "spreadIdentity");
            lock (_syncRoot)
            {
                ITradingEntity spread;
                if (!_spreads.TryGetValue(spreadIdentity, out spread))
                {
                    spread = createSpread(spreadIdentity);
                }

                return spread;
            }
        }

        public ITradeRouting GetTradeRouting()
        {
            return this;
        }

        /// <summary>
        /// Returns 0 for a commodity with no contract list; unlike getOutrights, it does not
        /// validate the symbol.
        /// </summary>
        int ISpreadMatrixModel.GetContractsCount(string commodity)
        {
            IList<IContractInfo> contractInfos;
            if (_contractSymbols.TryGetValue(commodity, out contractInfos))
            {
                return contractInfos.Count;
            }

            return 0;
        }

        /// <summary>
        /// True when any commodity key contains the substring "JY6" anywhere in it.
        /// </summary>
        public bool HasFractionalVolumes()
        {
            foreach (var contract in _contractSymbols)
            {
                if (contract.Key.Contains("JY6"))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsDataInRequest { get; }

        public event EventHandler<EventArgs> IsDataInRequestChanged;

        /// <summary>
        /// Orders are accepted and dropped; nothing is recorded or routed.
        /// </summary>
        public void PlaceMarketOrder(string contract, decimal quantity, OrderSide orderSide, OrderFillEffect orderFillEffect)
        {
        }

        public void PlaceLimitOrder(string contract, decimal quantity, OrderSide orderSide, double price, string executionPattern, OrderFillEffect orderFillEffect)
        {
        }

        /// <summary>
        /// Every routing call from here through GetMostLeastLiquidLegs throws
        /// NotImplementedException, so a preview that reaches any of them fails.
        /// </summary>
        public bool CanOrderBeModified(IOrderState order)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public bool IsOrderHang(IOrderState order)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public void ModifyOrder(IOrderState order, double? newOrderPrice, decimal? newOrderSize, IEnumerable<PositionQuantityData> positionSizes)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public void CancelOrders(string contract, OrderSide orderSide, AllOrdersCancellationInterfaceId allOrdersCancellationInterfaceId)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public void CancelOrder(IOrderState order, bool invertCancellationInstruction)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public ILimitExecutionPattern GetLimitExecutionPattern()
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public bool GetMostLeastLiquidLegs(string symbol, out int mostLiquidLeg, out int leastLiquidLeg)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Every contract is reported as tradable.
        /// </summary>
        public bool IsContractEnabledForTrading(string contract)
        {
            return true;
        }

        public event EventHandler TradingPermissionsChanged;

        #region helpers

        public void Dispose()
        {
        }

        /// <summary>
        /// Linear, case-insensitive search over _commoditySymbols that throws QUAREVIAException
        /// when nothing matches.
        /// </summary>
        private void checkSymbol(string symbol)
        {
            bool isSymbolFound = false;
            foreach (string commoditySymbol in _commoditySymbols)
            {
                if (String.Compare(commoditySymbol, symbol, true) == 0)
                {
                    isSymbolFound = true;
                    break;
                }
            }

            if (!isSymbolFound)
            {
                throw new QUAREVIAException("The specified symbol is invalid.");
            }
        }

        /// <summary>
        /// Returns the part of the contract symbol after the commodity's length, e.g. "CLE" and
        /// "CLEZ7" give "Z7"; a null or empty contract, one not containing the commodity, or one no
        /// longer than it gives an empty string.
        /// </summary>
        private static string extractContractSuffix(string commoditySymbol, string contractSymbol)
        {
            if (!string.IsNullOrEmpty(contractSymbol))
            {
                if (contractSymbol.Contains(commoditySymbol))
                {
                    if (contractSymbol.Length > commoditySymbol.Length)
                    {
                        return contractSymbol.Substring(commoditySymbol.Length);
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Outrights use the contract symbol both as symbol and as display text and carry no
        /// synthetic formula.
        /// </summary>
        private MockTradingEntity createOutright(string commoditySymbol, string contractSymbol)
        {
            string contractSuffix = extractContractSuffix(commoditySymbol, contractSymbol);
            return new MockTradingEntity(this, TradingEntityType.Outright, contractSymbol, contractSymbol, contractSuffix, string.Empty);
        }

        /// <summary>
        /// For each leg, scans every commodity's contracts for one with the same RowContract; the
        /// break leaves only the inner loop, so each commodity contributes at most one match per
        /// leg.
        /// </summary>
        private MockTradingEntity createSpread(SpreadIdentity spreadIdentity)
        {
            List<KeyValuePair<string, IContractInfo>> contracts = new List<KeyValuePair<string, IContractInfo>>();
            foreach (IContractInfo spreadLeg in spreadIdentity.Legs)
            {
                foreach (var contractSymbol in _contractSymbols)
                {
                    foreach (var contract in contractSymbol.Value)
                    {
                        if (String.Compare(contract.RowContract, spreadLeg.RowContract) == 0)
                        {
                            contracts.Add(new KeyValuePair<string, IContractInfo>(contractSymbol.Key, contract));
                            break;
                        }
                    }
                }
            }

            string syntheticSuffix = getSuffix(spreadIdentity.Legs);

            string symbol = string.Empty;
            // Uses the first matched contract's suffix, so if no leg matched any known contract,
            // contracts[0] throws ArgumentOutOfRangeException.
            string suffix = syntheticSuffix + contracts[0].Value.ContractSuffix;

            // A symbol is built only for a single-commodity model: two legs CLEZ7 and CLEF8 give
            // suffix "S3Z7" and symbol "CLES3Z7"; with several commodities the symbol stays empty.
            if (_contractSymbols.Count == 1)
            {
                symbol = contracts[0].Key;
                symbol += suffix;
            }

            return new MockTradingEntity(this, TradingEntityType.Spread, symbol, symbol, suffix, getSyntheticFormula(spreadIdentity.Legs));
        }

        /// <summary>
        /// Maps the leg count to a fixed code: two to "S3", three to "L3", four to "C3", anything
        /// else to empty.
        /// </summary>
        private static string getSuffix(IContractInfo[] legs)
        {
            switch (legs.Length)
            {
                case 2: return "S3";
                case 3: return "L3";
                case 4: return "C3";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// The weights match the name builders below: three legs A, B and C give "SPREAD(A - 2 * B
        /// + C)", using each leg's ContractDisplayName.
        /// </summary>
        private static string getSyntheticFormula(IContractInfo[] legs)
        {
            switch (legs.Length)
            {
                case 2: return String.Format("SPREAD({0} - {1})", legs[0].ContractDisplayName, legs[1].ContractDisplayName);
                case 3: return String.Format("SPREAD({0} - 2 * {1} + {2})", legs[0].ContractDisplayName, legs[1].ContractDisplayName, legs[2].ContractDisplayName);
                case 4: return String.Format("SPREAD({0} - {1} - {2} + {3})", legs[0].ContractDisplayName, legs[1].ContractDisplayName, legs[2].ContractDisplayName, legs[3].ContractDisplayName);
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Prefixes the first leg's commodity to the native suffix; an empty leg array gives an
        /// empty string.
        /// </summary>
        private static string buildNativeName(IContractInfo[] legs)
        {
            if (legs.Length < 1)
            {
                return string.Empty;
            }
            return legs[0].Commodity + buildNativeNameSuffix(legs);
        }

        /// <summary>
        /// The leg-count code followed by the first leg's contract suffix, e.g. two legs starting
        /// at Z7 give "S3Z7".
        /// </summary>
        private static string buildNativeNameSuffix(IContractInfo[] legs)
        {
            if (legs.Length < 1)
            {
                return string.Empty;
            }
            return getSuffix(legs) + legs[0].ContractSuffix;
        }

        /// <summary>
        /// Same sign patterns as buildShortName, but with full RowContract symbols.
        /// </summary>
        private static string buildFullName(IContractInfo[] legs)
        {
            switch (legs.Length)
            {
                case 2: return string.Format("{0}-{1}", legs[0].RowContract, legs[1].RowContract);
                case 3: return string.Format("{0}-2*{1}+{2}", legs[0].RowContract, legs[1].RowContract, legs[2].RowContract);
                case 4: return string.Format("{0}-{1}-{2}+{3}", legs[0].RowContract, legs[1].RowContract, legs[2].RowContract, legs[3].RowContract);
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Joins the legs' contract suffixes with the sign pattern for their count, e.g. four legs
        /// a, b, c, d give "a-b-c+d".
        /// </summary>
        private static string buildShortName(IContractInfo[] legs)
        {
            switch (legs.Length)
            {
                case 2: return string.Format("{0}-{1}", legs[0].ContractSuffix, legs[1].ContractSuffix);
                case 3: return string.Format("{0}-2*{1}+{2}", legs[0].ContractSuffix, legs[1].ContractSuffix, legs[2].ContractSuffix);
                case 4: return string.Format("{0}-{1}-{2}+{3}", legs[0].ContractSuffix, legs[1].ContractSuffix, legs[2].ContractSuffix, legs[3].ContractSuffix);
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Lists all commodities joined by '+', then three commas, then the ratios joined by ':'
        /// and a closing bracket, e.g. commodities CLE and HO start "SPREAD(CLE+HO,,,". An empty
        /// commodity or ratio array fails at index 0.
        /// </summary>
        string ISpreadMatrixModel.ConstructSpreadExpression(double[] ratio)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(ratio, "ratio");
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("SPREAD(");
            sb.Append(_commoditySymbols[0]);
            for (int i = 1; i < _commoditySymbols.Length; i++)
            {
                sb.Append('+');
                sb.Append(_commoditySymbols[i]);
            }

            sb.Append(",,,");
            sb.Append(DoubleUtility.FormatNonScientificInvariantCulture(ratio[0]));
            for (int i = 1; i < ratio.Length; i++)
            {
                sb.Append(':');
                sb.Append(DoubleUtility.FormatNonScientificInvariantCulture(ratio[i]));
            }
            sb.Append(')');

            return sb.ToString();
        }

        #endregion
    }
}
