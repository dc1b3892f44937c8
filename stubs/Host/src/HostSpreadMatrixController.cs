// Stand-in for the native host application (not part of this code and not rebuilt): its spread matrix
// controller (SpreadMatrixLib), which the host hands to the spread matrix's .NET side. It resolves spread
// expressions and commodities, serves quotes of contracts and of spread formulas computed from their
// legs' quotes, the account's position and working orders, trading enablements and the trading account,
// over the host's market data and order manager, and places the matrix's orders with the order manager.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using ORILib;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.BrandingContract;

using SpreadMatrixLib;

using IAccountProvider = ORILib.IAccountProvider;
using IOrderProvider = ORILib.IOrderProvider;
using OriPositionAction = ORILib.eOMPositionAction;
using SmPositionAction = SpreadMatrixLib.eOMPositionAction;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's spread matrix controller: one object behind every provider it creates. The host
    /// names a future in the spread matrix by its root, month code and the last digit of its year
    /// (EPZ26 is EPZ6); a spread formula SPREAD(A-B,,,1:1) (legs with signs and n* multipliers) is
    /// priced from its legs: its bid is what selling the legs' bids and buying their asks gives, its
    /// ask the other way round. Callbacks run on the host's application thread.
    /// </summary>
    public sealed class HostSpreadMatrixController : ISpreadMatrixController, IMCQuoteProvider, ISpreadExpressionsProvider,
        ICommodityInfoProvider, ISpreadMatrixSettingsProvider, IMCAccountStatisticsProvider, ISpreadMatrixTREnablementsProvider,
        ISpreadMatrixTradingAccountProvider, IDisposable
    {
        private const int FAILED_REQUEST_ID = -1;
        private static readonly Regex FUTURE_SYMBOL = new Regex(@"^(?<root>[A-Z]+)(?<month>[FGHJKMNQUVXZ])(?<year>\d\d)$");
        private static readonly Regex LEG = new Regex(@"^(?<sign>[+-]?)(?:(?<ratio>\d+)\*)?(?<name>[^+\-*]+)");

        private readonly HostMarketData _marketData;
        private readonly HostOrderManager _orderManager;
        private readonly HostTradingContextManager _tradingContext;
        private readonly ISynchronizeInvoke _invoker;
        private readonly object _sync = new object();
        private readonly List<object> _consumers = new List<object>();
        private readonly Dictionary<int, QuoteRequest> _quoteRequests = new Dictionary<int, QuoteRequest>();
        private readonly Dictionary<int, string> _statisticsRequests = new Dictionary<int, string>();
        private readonly List<KeyValuePair<string, IList<HostOrderLeg>>> _leggedOrders = new List<KeyValuePair<string, IList<HostOrderLeg>>>();
        private int _nextRequestId = 1;

        /// <summary>
        /// Serves the host's market data and places orders with its order manager in the account of
        /// the trading context; answers on the thread of <paramref name="invoker"/> (null: at once).
        /// </summary>
        public HostSpreadMatrixController(HostMarketData marketData, HostOrderManager orderManager, HostTradingContextManager tradingContext, ISynchronizeInvoke invoker)
        {
            _marketData = QUAREVIAUtils.EnsureArgumentNotNull(marketData, "marketData");
            _orderManager = QUAREVIAUtils.EnsureArgumentNotNull(orderManager, "orderManager");
            _tradingContext = QUAREVIAUtils.EnsureArgumentNotNull(tradingContext, "tradingContext");
            _invoker = invoker;
            _marketData.QuotesChanged += onQuotesChanged;
            _tradingContext.AccountChanged += onAccountChanged;
        }

        /// <summary>Raised with each request the host's window lists: orders, views, messages.</summary>
        public event EventHandler<DataEventArgs<string>> Requested;

        /// <summary>Raised with each view the spread matrix asks the host to open.</summary>
        public event EventHandler<HostLaunchViewEventArgs> ViewLaunched;

        #region ISpreadMatrixController

        public IMCQuoteProvider CreateMCQuoteProvider { get { return this; } }
        public ISpreadExpressionsProvider CreateSpreadExpressionProvider { get { return this; } }
        public ICommodityInfoProvider CreateCommodityInfoProvider { get { return this; } }
        public ISpreadMatrixSettingsProvider CreateSettingsProvider { get { return this; } }
        public IMCAccountStatisticsProvider CreateMCAccountStatisticsProvider { get { return this; } }
        public ISpreadMatrixTREnablementsProvider SpreadMatrixTREnablementsProvider { get { return this; } }
        public ISpreadMatrixTradingAccountProvider SpreadMatrixTradingAccountProvider { get { return this; } }

        /// <summary>The host's symbol dialect, as its brand says.</summary>
        public bool IsQuareviaDialect
        {
            get { return BrandingHelper.Instance.IsQuareviaDialectResolution; }
        }

        /// <inheritdoc />
        public ILimitExecutionPattern CreateExecutionPattern(int legsCount)
        {
            return new HostLimitExecutionPattern { LegsCount = legsCount };
        }

        /// <summary>Places market orders of the contract's legs (a contract is its own leg).</summary>
        public void PlaceMarketOrder(string contract, decimal quantity, bool isBuy, SmPositionAction positionAction)
        {
            IList<HostOrderLeg> legs = parseLegs(contract);
            QUAREVIAUtils.Verify(legs != null, "'{0}' is not a contract or spread of the host.", contract);
            show("MKT {0} {1} {2}", isBuy ? "Buy" : "Sell", quantity, contract);
            foreach (HostOrderLeg leg in legs)
            {
                placeLeg(leg, quantity, isBuy, null, positionAction);
            }
        }

        /// <summary>
        /// Places a limit order of a contract; a spread is worked by its execution pattern: its
        /// limit legs (the primary ones, or the first) get the limit that makes the spread's price
        /// from the other legs' current quotes, its other legs are placed at market once those are
        /// filled.
        /// </summary>
        public void PlaceLimitOrder(string contract, decimal quantity, bool isBuy, double price, string executionPattern, SmPositionAction positionAction)
        {
            IList<HostOrderLeg> legs = parseLegs(contract);
            QUAREVIAUtils.Verify(legs != null, "'{0}' is not a contract or spread of the host.", contract);
            show("LMT {0} {1} {2} @ {3}", isBuy ? "Buy" : "Sell", quantity, contract, price);
            if (legs.Count == 1)
            {
                placeLeg(legs[0], quantity, isBuy, legs[0].Ratio * price, positionAction);
                return;
            }

            var pattern = new HostLimitExecutionPattern();
            pattern.Deserialize(executionPattern);
            var limitLegs = legs.Where((leg, i) => i < pattern.LegsCount && pattern.GetIsPrimary(i) && pattern.GetOrderType(i) == EWatchedOrderTypeCOM.EWOT_COM_Limit).ToList();
            if (limitLegs.Count == 0)
            {
                limitLegs.Add(legs[0]);
            }

            // The others trade at the quote they would be filled at: bought at the ask, sold at the bid.
            var others = legs.Except(limitLegs).ToList();
            double othersPrice = others.Sum(leg => leg.Ratio * ((leg.Ratio > 0) == isBuy ? leg.Instrument.Ask : leg.Instrument.Bid));
            double limitLegsRatio = limitLegs.Sum(leg => leg.Ratio);
            foreach (HostOrderLeg leg in limitLegs)
            {
                double legPrice = Math.Round((price - othersPrice) / limitLegsRatio / leg.Instrument.TickSize) * leg.Instrument.TickSize;
                string orderId = placeLeg(leg, quantity, isBuy, leg.Ratio > 0 ? legPrice : -legPrice, positionAction);
                if (orderId != null && others.Count > 0)
                {
                    lock (_sync)
                    {
                        _leggedOrders.Add(new KeyValuePair<string, IList<HostOrderLeg>>(orderId, others.Select(o => new HostOrderLeg(o.Instrument, o.Ratio, isBuy, quantity, positionAction)).ToList()));
                    }
                }
            }
        }

        /// <summary>The legs with the largest and the smallest traded volume.</summary>
        public void GetMostLeastLiquidLeg(string symbol, ref int mostLiquidLeg, ref int leastLiquidLeg)
        {
            IList<HostOrderLeg> legs = parseLegs(symbol);
            if (legs == null)
            {
                return;
            }

            List<int> byVolume = Enumerable.Range(0, legs.Count).OrderByDescending(i => legs[i].Instrument.Volume).ToList();
            mostLiquidLeg = byVolume.First();
            leastLiquidLeg = byVolume.Last();
        }

        /// <summary>
        /// The host opens its view of the symbol (its window, through <see cref="ViewLaunched"/>);
        /// the request is listed.
        /// </summary>
        public void LaunchView(ELaunchViewType viewType, string symbol, double price, bool isBid)
        {
            show("LaunchView {0} {1} {2} {3}", viewType, symbol, price, isBid ? "bid" : "ask");
            EventsHelper.SafeInvoke(ViewLaunched, this, new HostLaunchViewEventArgs(viewType, symbol, price, isBid));
        }

        /// <summary>The host's message log; the stand-in lists the message.</summary>
        public void RiseMessageLog(string message)
        {
            show("{0}", message);
        }

        /// <summary>Stops following the market data and the trading context.</summary>
        public void Dispose()
        {
            _marketData.QuotesChanged -= onQuotesChanged;
            _tradingContext.AccountChanged -= onAccountChanged;
        }

        #endregion

        #region Consumers

        public void Subscribe(IMCQuoteConsumer consumer) { subscribe(consumer); }
        public void Unsubscribe(IMCQuoteConsumer consumer) { unsubscribe(consumer); }
        public void Subscribe(ISpreadExpressionsConsumer consumer) { subscribe(consumer); }
        public void Unsubscribe(ISpreadExpressionsConsumer consumer) { unsubscribe(consumer); }
        public void Subscribe(ICommodityInfoConsumer consumer) { subscribe(consumer); }
        public void Unsubscribe(ICommodityInfoConsumer consumer) { unsubscribe(consumer); }
        public void Unsubscribe(ISpreadMatrixSettingsConsumer consumer) { unsubscribe(consumer); }
        public void Subscribe(IMCAccountStatisticsConsumer consumer) { subscribe(consumer); }
        public void Unsubscribe(IMCAccountStatisticsConsumer consumer) { unsubscribe(consumer); }
        public void Subscribe(ISpreadMatrixTREnablementsConsumer consumer) { subscribe(consumer); }
        public void Unsubscribe(ISpreadMatrixTREnablementsConsumer consumer) { unsubscribe(consumer); }
        public void Subscribe(ISpreadMatrixTradingAccountConsumer consumer) { subscribe(consumer); }
        public void Unsubscribe(ISpreadMatrixTradingAccountConsumer consumer) { unsubscribe(consumer); }

        #endregion

        #region IMCQuoteProvider

        /// <summary>The interval of the host's quotes is its market data's.</summary>
        public int UpdatesTimeInterval { set { Log.Debug("[HostSpreadMatrixController] Updates interval {0} ms asked.", value); } }

        /// <summary>A contract or formula of the host's instruments is answered at once; another fails.</summary>
        public void PlaceRequest(ref STickRequest request, out bool isSynchronous, out string reason, out int requestId)
        {
            isSynchronous = true;
            IList<HostOrderLeg> legs = parseLegs(request.contractStr);
            if (legs == null)
            {
                reason = string.Format("'{0}' is not a contract or spread of the host.", request.contractStr);
                requestId = FAILED_REQUEST_ID;
                return;
            }

            reason = string.Empty;
            lock (_sync)
            {
                requestId = _nextRequestId++;
                _quoteRequests.Add(requestId, new QuoteRequest(legs, (ETickFilter)request.filter));
            }
        }

        /// <inheritdoc cref="IMCQuoteProvider.CancelRequest" />
        void IMCQuoteProvider.CancelRequest(int requestId)
        {
            lock (_sync)
            {
                _quoteRequests.Remove(requestId);
            }
        }

        /// <summary>The current bid, ask, last price and traded volume of the request's contract or formula.</summary>
        public void GetValue(int requestId, out STick ask, out STick bid, out STick lastTrade, out STick quoteProperties)
        {
            QuoteRequest request = findQuoteRequest(requestId);
            QUAREVIAUtils.Verify(request != null, "No quote request {0}.", requestId);
            STick[] ticks = request.Ticks(requestId);
            bid = ticks[0];
            ask = ticks[1];
            quoteProperties = ticks[2];
            lastTrade = new STick { requestID = requestId, type = ETickType.ttBid, price = request.Last };
        }

        /// <summary>Prices in the decimals of the finest tick of the legs.</summary>
        public void GetFormatPriceParams(int requestId, out FormatInfoParamsCOM formatParams)
        {
            QuoteRequest request = findQuoteRequest(requestId);
            double tick = request == null ? 0.01 : request.Legs.Min(leg => leg.Instrument.TickSize);
            string tickText = tick.ToString("0.##########", CultureInfo.InvariantCulture);
            int decimals = tickText.Contains(".") ? tickText.Length - tickText.IndexOf('.') - 1 : 0;
            formatParams = new FormatInfoParamsCOM
            {
                priceScale = new PriceScaleCOM { scale = -decimals },
                priceDisplaySpec = new PriceDisplaySpecCOM { roundDecimal = 1 },
            };
        }

        #endregion

        #region ISpreadExpressionsProvider

        /// <summary>
        /// Resolves at once a contract (by its host symbol or its spread matrix name), a commodity
        /// root (its front contract) or a spread formula of the host's futures.
        /// </summary>
        public int PlaceRequest(string expression, out bool isSynchronous, out ISpreadExpression spreadExpression, out string reason)
        {
            isSynchronous = true;
            spreadExpression = null;
            reason = string.Empty;
            string text = (expression ?? string.Empty).Trim().ToUpperInvariant();
            HostInstrument front = _marketData.Instruments.Where(i => rootOf(i) == text).OrderBy(i => i.Expiry).FirstOrDefault();
            if (front != null)
            {
                text = ContractName(front);
            }

            IList<HostOrderLeg> legs = parseLegs(text);
            if (legs == null)
            {
                reason = string.Format("'{0}' is not a contract, commodity or spread of the host.", expression);
            }
            else
            {
                spreadExpression = new HostSpreadExpression(text, legs.Select(leg => legInfo(leg)).ToArray());
            }

            lock (_sync)
            {
                return _nextRequestId++;
            }
        }

        /// <inheritdoc cref="ISpreadExpressionsProvider.CancelRequest" />
        void ISpreadExpressionsProvider.CancelRequest(int requestId)
        {
        }

        #endregion

        #region ICommodityInfoProvider

        /// <summary>
        /// The futures of the contract's commodity by expiry, answered on the host's thread after
        /// the request returned: their names, month and year suffixes; the host has no native
        /// strategies.
        /// </summary>
        public void PlaceRequest(string commodity, out int requestId)
        {
            lock (_sync)
            {
                requestId = _nextRequestId++;
            }

            int id = requestId;
            IList<HostOrderLeg> legs = parseLegs(commodity);
            string root = legs == null || legs.Count != 1 ? null : rootOf(legs[0].Instrument);
            HostInstrument[] contracts = _marketData.Instruments.Where(i => root != null && rootOf(i) == root).OrderBy(i => i.Expiry).ToArray();
            post(() =>
            {
                foreach (ICommodityInfoConsumer consumer in consumers<ICommodityInfoConsumer>())
                {
                    if (contracts.Length == 0)
                    {
                        consumer.RequestFailed(id, string.Format("'{0}' is not a commodity of the host.", commodity));
                        continue;
                    }

                    string[] names = contracts.Select(ContractName).ToArray();
                    consumer.Update(id, names, names, names.Select(name => name.Substring(root.Length)).ToArray(), new string[0]);
                }
            });
        }

        #endregion

        #region IMCAccountStatisticsProvider

        /// <summary>The position and working orders of a contract in the trading account, answered at once.</summary>
        public void PlaceRequest(string contractOrFormula, EAccountStatisticsFilter filter, out bool isSynchronous, out string statusMessage, out int requestId)
        {
            isSynchronous = true;
            statusMessage = string.Empty;
            lock (_sync)
            {
                requestId = _nextRequestId++;
                _statisticsRequests.Add(requestId, contractOrFormula);
            }
        }

        /// <inheritdoc cref="IMCAccountStatisticsProvider.CancelRequest" />
        void IMCAccountStatisticsProvider.CancelRequest(int requestId)
        {
            lock (_sync)
            {
                _statisticsRequests.Remove(requestId);
            }
        }

        /// <summary>
        /// The net filled size of the contract's orders in the trading account, and its working
        /// buy and sell orders (a spread's orders are its legs' and count for them).
        /// </summary>
        public void GetValue(int requestId, ref SStatistic statistic)
        {
            string contract;
            lock (_sync)
            {
                _statisticsRequests.TryGetValue(requestId, out contract);
            }

            IList<HostOrderLeg> legs = parseLegs(contract);
            string symbol = legs != null && legs.Count == 1 ? legs[0].Instrument.Symbol : null;
            var orders = _orderManager.Orders.Where(o => o.PlaceOrder.Symbol == symbol && o.PlaceOrder.Account.AcctID.gwacctid == _tradingContext.AccountId).ToList();
            Func<IOMOrderStatus, bool> working = o => o.ostat == eOMOrderStat.eOM_OS_Working;
            Func<IOMOrderStatus, double> limit = o => o.PlaceOrder is IOMPlaceLimitOrder ? ((IOMPlaceLimitOrder)o.PlaceOrder).limitprice : double.NaN;
            statistic.openPositionSize = orders.Sum(o => o.PlaceOrder.side == eOMOrderSide.eOM_OS_Buy ? o.fillSize : -o.fillSize);
            statistic.openPositionShortDescription = statistic.openPositionSize.ToString(CultureInfo.InvariantCulture);
            statistic.workingOrdersBuyLots = orders.Where(o => working(o) && o.PlaceOrder.side == eOMOrderSide.eOM_OS_Buy).Sum(o => o.remainsz);
            statistic.buyOrderPrices = orders.Where(o => working(o) && o.PlaceOrder.side == eOMOrderSide.eOM_OS_Buy).Select(limit).Where(p => !double.IsNaN(p)).ToArray();
            statistic.workingOrdersSellLots = orders.Where(o => working(o) && o.PlaceOrder.side != eOMOrderSide.eOM_OS_Buy).Sum(o => o.remainsz);
            statistic.sellOrderPrices = orders.Where(o => working(o) && o.PlaceOrder.side != eOMOrderSide.eOM_OS_Buy).Select(limit).Where(p => !double.IsNaN(p)).ToArray();
        }

        #endregion

        #region ISpreadMatrixTREnablementsProvider, ISpreadMatrixTradingAccountProvider

        /// <summary>A contract, commodity root or spread of the host's futures may be traded with market and limit orders.</summary>
        public bool GetEnablements(string contract, ref SSpreadMatrixTREnablements enablements)
        {
            string text = (contract ?? string.Empty).Trim().ToUpperInvariant();
            Func<string, bool> isRoot = name => _marketData.Instruments.Any(i => rootOf(i) == name);
            bool known = parseLegs(contract) != null || isRoot(text)
                || (text.StartsWith("SPREAD(", StringComparison.Ordinal) && legsOf(text).All(leg => isRoot(leg.Groups["name"].Value)));
            enablements.isContractSelectable = enablements.isMarketOrdersAllowed = enablements.isLimitOrdersAllowed = known ? 1 : 0;
            return known;
        }

        /// <summary>The gateway account of the host's trading context.</summary>
        public int GetAccount()
        {
            return _tradingContext.AccountId;
        }

        #endregion

        /// <summary>The spread matrix name of a future: root, month code, last digit of the year (EPZ26 is EPZ6).</summary>
        public static string ContractName(HostInstrument instrument)
        {
            Match match = FUTURE_SYMBOL.Match(instrument.Symbol);
            return match.Success ? match.Groups["root"].Value + match.Groups["month"].Value + match.Groups["year"].Value.Substring(1) : instrument.Symbol;
        }

        /// <summary>The host's future of a spread matrix name or of its own symbol, or null.</summary>
        public static HostInstrument FindContract(HostMarketData marketData, string name)
        {
            string text = (name ?? string.Empty).Trim();
            HostInstrument instrument = marketData.Find(text);
            if (instrument != null && !instrument.IsOption)
            {
                return instrument;
            }

            return marketData.Instruments.FirstOrDefault(i => i.Kind == "Future" && string.Equals(ContractName(i), text, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The legs of a contract (itself, ratio 1) or of a spread formula SPREAD(A-2*B+C,...),
        /// or null where a leg is not one of the host's contracts.
        /// </summary>
        public static IList<HostOrderLeg> ParseLegs(HostMarketData marketData, string contractOrFormula)
        {
            if (string.IsNullOrEmpty(contractOrFormula))
            {
                return null;
            }

            string text = contractOrFormula.Trim().ToUpperInvariant();
            if (!text.StartsWith("SPREAD(", StringComparison.Ordinal))
            {
                HostInstrument instrument = FindContract(marketData, text);
                return instrument == null ? null : new List<HostOrderLeg> { new HostOrderLeg(instrument, 1) };
            }

            var legs = new List<HostOrderLeg>();
            foreach (Match match in legsOf(text))
            {
                HostInstrument instrument = match.Success ? FindContract(marketData, match.Groups["name"].Value) : null;
                if (instrument == null)
                {
                    return null;
                }

                int ratio = match.Groups["ratio"].Success ? int.Parse(match.Groups["ratio"].Value, CultureInfo.InvariantCulture) : 1;
                legs.Add(new HostOrderLeg(instrument, match.Groups["sign"].Value == "-" ? -ratio : ratio));
            }

            return legs.Count == 0 ? null : legs;
        }

        /// <summary>The legs of a formula's first argument, one match each (an unreadable rest ends with a failed match).</summary>
        private static IEnumerable<Match> legsOf(string formula)
        {
            string body = formula.Substring("SPREAD(".Length).Split(',', ')')[0];
            while (body.Length > 0)
            {
                Match match = LEG.Match(body);
                yield return match;
                if (!match.Success)
                {
                    yield break;
                }

                body = body.Substring(match.Length);
            }
        }

        private IList<HostOrderLeg> parseLegs(string contractOrFormula)
        {
            return ParseLegs(_marketData, contractOrFormula);
        }

        /// <summary>The commodity root of a future (EP of EPZ26), or null.</summary>
        public static string RootOf(HostInstrument instrument)
        {
            return rootOf(instrument);
        }

        private static string rootOf(HostInstrument instrument)
        {
            Match match = instrument.Kind == "Future" ? FUTURE_SYMBOL.Match(instrument.Symbol) : Match.Empty;
            return match.Success ? match.Groups["root"].Value : null;
        }

        private LegInfo legInfo(HostOrderLeg leg)
        {
            HostInstrument instrument = leg.Instrument;
            string root = rootOf(instrument);
            // The commodity's description is the contract's without its month and year.
            string description = Regex.Replace(instrument.Description, @"\s+\w{3}\s+\d{2}$", string.Empty);
            return new LegInfo
            {
                Commodity = root, RawName = ContractName(instrument), RootSymbol = root, ContractType = EContractType.contTypeFuture,
                TradeRatio = leg.Ratio, PriceMultiplier = 1, CommodityDescription = description, CommodityDisplayShort = root,
                CommodityDisplayLong = root, ContractDescription = instrument.Description, OperatorName = string.Empty,
                StudyStringTemplate = SpreadStudyStringTemplate,
            };
        }

        /// <summary>The study string of a leg: the symbol itself.</summary>
        private const string SpreadStudyStringTemplate = "%s";

        /// <summary>
        /// Places one leg's order in the trading account: a market order, or a limit order at
        /// <paramref name="limitPrice"/>; returns its order id, or null when the host refused it.
        /// </summary>
        private string placeLeg(HostOrderLeg leg, decimal quantity, bool isBuy, double? limitPrice, SmPositionAction positionAction)
        {
            IOMAccount account = findAccount(_tradingContext.AccountId);
            if (account == null)
            {
                show("No account {0} for {1}", _tradingContext.AccountId, leg.Instrument.Symbol);
                return null;
            }

            HostOrderObjects.PlaceOrder order = limitPrice.HasValue
                ? new HostOrderObjects.PlaceLimitOrder { limitprice = limitPrice.Value }
                : new HostOrderObjects.PlaceMarketOrder();
            order.Account = account;
            order.Symbol = leg.Instrument.Symbol;
            order.poguid = Guid.NewGuid().ToString();
            order.side = (leg.Ratio > 0) == isBuy ? eOMOrderSide.eOM_OS_Buy : eOMOrderSide.eOM_OS_Sell;
            order.size = quantity * Math.Abs(leg.Ratio);
            order.openclose = (OriPositionAction)(int)positionAction;
            IOrderRoutingResult result;
            _orderManager.PlaceOrder(order.Symbol, true, order, default(AlgoIdStruct), _orderManager.State, EUILevel.eullOperator,
                PlaceOrderInterfaceType.Unknown, "Spread matrix", null, 0, false, out result);
            show("  {0} {1} {2} {3} -> {4}", order.side == eOMOrderSide.eOM_OS_Buy ? "Buy" : "Sell", order.size, order.Symbol,
                limitPrice.HasValue ? limitPrice.Value.ToString(CultureInfo.InvariantCulture) + " LMT" : "MKT", result.result);
            return result.result == eORI_RESULT.eORI_Result_Success
                ? _orderManager.Orders.Where(o => o.PlaceOrder.poguid == order.poguid).Select(o => o.OrderID).FirstOrDefault()
                : null;
        }

        private IOMAccount findAccount(int gatewayAccountId)
        {
            IAccountStructCollection accounts = _orderManager.GetAccountCollection(false);
            for (uint i = 0; i < accounts.GetCount(); i++)
            {
                var gwAccount = new GWAccountStruct();
                accounts.GetItem(i, ref gwAccount);
                if (gwAccount.AccountID == gatewayAccountId)
                {
                    return new HostOrderObjects.Account
                    {
                        AcctID = new HostOrderObjects.AcctId { gwacctid = gatewayAccountId },
                        Name = gwAccount.Name, fcmacctid = gwAccount.FCMAccountID, fcmid = gwAccount.fcmid, fcmname = gwAccount.fcmname,
                    };
                }
            }

            return null;
        }

        /// <summary>
        /// Sends the moved quotes of every request, the account statistics, and places the market
        /// legs of spread orders whose limit legs were filled.
        /// </summary>
        private void onQuotesChanged(object sender, HostQuotesChangedEventArgs e)
        {
            post(() =>
            {
                List<STick> ticks = new List<STick>();
                lock (_sync)
                {
                    foreach (KeyValuePair<int, QuoteRequest> request in _quoteRequests)
                    {
                        if (request.Value.Legs.Any(leg => e.Instruments.Contains(leg.Instrument)))
                        {
                            ticks.AddRange(request.Value.Ticks(request.Key));
                        }
                    }
                }

                sendTicks(ticks);
                int[] statistics;
                lock (_sync)
                {
                    statistics = _statisticsRequests.Keys.ToArray();
                }

                foreach (int requestId in statistics)
                {
                    var statistic = new SStatistic();
                    GetValue(requestId, ref statistic);
                    consumers<IMCAccountStatisticsConsumer>().ForEach(c => c.Update(requestId, statistic));
                }

                placeFilledLegs();
            });
        }

        private void placeFilledLegs()
        {
            List<KeyValuePair<string, IList<HostOrderLeg>>> filled;
            lock (_sync)
            {
                var filledIds = _orderManager.Orders.Where(o => o.ostat == eOMOrderStat.eOM_OS_Filled).Select(o => o.OrderID).ToList();
                filled = _leggedOrders.Where(l => filledIds.Contains(l.Key)).ToList();
                _leggedOrders.RemoveAll(filled.Contains);
            }

            foreach (HostOrderLeg leg in filled.SelectMany(l => l.Value))
            {
                placeLeg(leg, leg.Quantity, leg.IsBuy, null, leg.PositionAction);
            }
        }

        /// <summary>Hands the ticks to the quote consumers as one block of STick structures.</summary>
        private void sendTicks(IList<STick> ticks)
        {
            if (ticks.Count == 0)
            {
                return;
            }

            int size = Marshal.SizeOf(typeof(STick));
            IntPtr block = Marshal.AllocHGlobal(size * ticks.Count);
            try
            {
                for (int i = 0; i < ticks.Count; i++)
                {
                    Marshal.StructureToPtr(ticks[i], new IntPtr(block.ToInt64() + i * size), false);
                }

                consumers<IMCQuoteConsumer>().ForEach(c => c.Update(ticks.Count, block));
            }
            finally
            {
                Marshal.FreeHGlobal(block);
            }
        }

        private void onAccountChanged(object sender, DataEventArgs<int> e)
        {
            post(() => consumers<ISpreadMatrixTradingAccountConsumer>().ForEach(c => c.OnAccountUpdate(e.Data)));
        }

        private QuoteRequest findQuoteRequest(int requestId)
        {
            lock (_sync)
            {
                QuoteRequest request;
                return _quoteRequests.TryGetValue(requestId, out request) ? request : null;
            }
        }

        private void subscribe(object consumer)
        {
            lock (_sync)
            {
                _consumers.Add(QUAREVIAUtils.EnsureArgumentNotNull(consumer, "consumer"));
            }
        }

        private void unsubscribe(object consumer)
        {
            lock (_sync)
            {
                _consumers.Remove(consumer);
            }
        }

        private List<T> consumers<T>()
        {
            lock (_sync)
            {
                return _consumers.OfType<T>().ToList();
            }
        }

        private void show(string format, params object[] args)
        {
            string text = string.Format(CultureInfo.InvariantCulture, format, args);
            Log.Info("[HostSpreadMatrixController] {0}", text);
            EventsHelper.SafeInvoke(Requested, this, new DataEventArgs<string>(text));
        }

        private void post(Action action)
        {
            if (_invoker != null)
            {
                _invoker.BeginInvoke(action, null);
            }
            else
            {
                action();
            }
        }

        /// <summary>A quote request of a contract or formula: its legs and what it asks for.</summary>
        private sealed class QuoteRequest
        {
            public QuoteRequest(IList<HostOrderLeg> legs, ETickFilter filter)
            {
                Legs = legs;
                Filter = filter;
            }

            public IList<HostOrderLeg> Legs { get; private set; }
            public ETickFilter Filter { get; private set; }

            public double Last
            {
                get { return Legs.Sum(leg => leg.Ratio * leg.Instrument.Last); }
            }

            /// <summary>Bid, ask and traded volume: the spread's bid sells the legs bought at their bids.</summary>
            public STick[] Ticks(int requestId)
            {
                double bid = Legs.Sum(leg => leg.Ratio * (leg.Ratio > 0 ? leg.Instrument.Bid : leg.Instrument.Ask));
                double ask = Legs.Sum(leg => leg.Ratio * (leg.Ratio > 0 ? leg.Instrument.Ask : leg.Instrument.Bid));
                decimal volume = Legs.Count == 1 ? Legs[0].Instrument.Volume : 0;
                return new[]
                {
                    new STick { requestID = requestId, type = ETickType.ttBid, price = Math.Round(bid, 6) },
                    new STick { requestID = requestId, type = ETickType.ttAsk, price = Math.Round(ask, 6) },
                    new STick { requestID = requestId, type = ETickType.ttTradedVolume, totalTradedVolume = volume },
                };
            }
        }

        /// <summary>A resolved spread expression: its text and its legs.</summary>
        private sealed class HostSpreadExpression : ISpreadExpression
        {
            private readonly LegInfo[] _legs;

            public HostSpreadExpression(string text, LegInfo[] legs)
            {
                AsText = text;
                _legs = legs;
            }

            public string AsText { get; private set; }
            public short LegsCount { get { return (short)_legs.Length; } }
            public bool IsQFormula { get { return false; } }

            public void GetLegInfo(short legIndex, ref LegInfo legInfo)
            {
                legInfo = _legs[legIndex];
            }

            public void GetQFormulaInfo(ref Guid guid, ref string code, ref string name, ref string description,
                ref string formula, ref string displayString, ref bool isFormulaAvailable)
            {
                isFormulaAvailable = false;
            }
        }
    }

    /// <summary>A view the spread matrix asks the host to open: its type, symbol, price (or none) and side.</summary>
    public sealed class HostLaunchViewEventArgs : EventArgs
    {
        /// <summary>The price the spread matrix gives when it names none.</summary>
        public const double PRICE_NOT_SPECIFIED = -2147483648.0;

        public HostLaunchViewEventArgs(ELaunchViewType viewType, string symbol, double price, bool isBid)
        {
            ViewType = viewType;
            Symbol = symbol;
            Price = price;
            IsBid = isBid;
        }

        public ELaunchViewType ViewType { get; private set; }
        public string Symbol { get; private set; }
        public double Price { get; private set; }
        public bool IsBid { get; private set; }
    }

    /// <summary>One leg of a contract or spread: the host's future and its signed ratio; for a leg still to place, its order.</summary>
    public sealed class HostOrderLeg
    {
        public HostOrderLeg(HostInstrument instrument, int ratio)
        {
            Instrument = instrument;
            Ratio = ratio;
        }

        public HostOrderLeg(HostInstrument instrument, int ratio, bool isBuy, decimal quantity, SmPositionAction positionAction)
            : this(instrument, ratio)
        {
            IsBuy = isBuy;
            Quantity = quantity;
            PositionAction = positionAction;
        }

        public HostInstrument Instrument { get; private set; }
        public int Ratio { get; private set; }
        public bool IsBuy { get; private set; }
        public decimal Quantity { get; private set; }
        public SmPositionAction PositionAction { get; private set; }
    }

    /// <summary>
    /// The host's execution pattern of a spread limit order: per leg, whether it is primary (worked
    /// as a limit order) and its order type; serialized as "P:L;-:M" (primary or not, Limit or Market).
    /// </summary>
    public sealed class HostLimitExecutionPattern : ILimitExecutionPattern
    {
        private readonly List<bool> _primary = new List<bool>();
        private readonly List<EWatchedOrderTypeCOM> _types = new List<EWatchedOrderTypeCOM>();

        /// <summary>A new leg is primary and a limit order for the first leg, a market order for the others.</summary>
        public int LegsCount
        {
            get { return _primary.Count; }
            set
            {
                while (_primary.Count < value)
                {
                    _primary.Add(_primary.Count == 0);
                    _types.Add(_types.Count == 0 ? EWatchedOrderTypeCOM.EWOT_COM_Limit : EWatchedOrderTypeCOM.EWOT_COM_Market);
                }

                _primary.RemoveRange(value, _primary.Count - value);
                _types.RemoveRange(value, _types.Count - value);
            }
        }

        public bool GetIsPrimary(int legIndex) { return _primary[legIndex]; }
        public void SetIsPrimary(int legIndex, bool isPrimary) { _primary[legIndex] = isPrimary; }
        public EWatchedOrderTypeCOM GetOrderType(int legIndex) { return _types[legIndex]; }
        public void SetOrderType(int legIndex, EWatchedOrderTypeCOM orderType) { _types[legIndex] = orderType; }

        public string Serialize()
        {
            return string.Join(";", _primary.Select((primary, i) => (primary ? "P" : "-") + ":" + (_types[i] == EWatchedOrderTypeCOM.EWOT_COM_Limit ? "L" : "M")));
        }

        /// <summary>Reads what <see cref="Serialize"/> writes; an empty or null pattern has no legs.</summary>
        public void Deserialize(string executionPattern)
        {
            _primary.Clear();
            _types.Clear();
            foreach (string leg in (executionPattern ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                _primary.Add(leg.StartsWith("P", StringComparison.Ordinal));
                _types.Add(leg.EndsWith("L", StringComparison.Ordinal) ? EWatchedOrderTypeCOM.EWOT_COM_Limit : EWatchedOrderTypeCOM.EWOT_COM_Market);
            }
        }
    }
}
