// Stand-in for the native host application (not part of this code and not rebuilt): its expression
// resolution (IExpressionResolutionManager), which resolves the symbols the user types against the
// host's market data (Config/MarketData.csv).

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// Resolves expressions against the host's market data. A known symbol resolves to its
    /// instrument, whose full symbol and AO expression id are its symbol in the market data (the
    /// host's data provider finds it by that id); an unknown one comes back unresolvable. The answer
    /// is raised on the host's application thread after the request returned its id, as the host
    /// answers asynchronously.
    /// </summary>
    public sealed class HostExpressionResolutionManager : IExpressionResolutionManager
    {
        private readonly HostMarketData _marketData;
        private readonly ISynchronizeInvoke _invoker;
        private readonly object _sync = new object();
        private readonly Dictionary<uint, string> _requests = new Dictionary<uint, string>();
        private uint _lastRequestId;

        /// <summary>
        /// Resolves against <paramref name="marketData"/>; answers on the thread of
        /// <paramref name="invoker"/> (null: at once, on the calling thread, after the request is kept).
        /// </summary>
        public HostExpressionResolutionManager(HostMarketData marketData, ISynchronizeInvoke invoker)
        {
            _marketData = QUAREVIAUtils.EnsureArgumentNotNull(marketData, "marketData");
            _invoker = invoker;
        }

        /// <inheritdoc />
        public event EventHandler<ResolvedExpressionArgs> ExpressionResolved;

        /// <inheritdoc />
        public event EventHandler<SymbolCollectionEventArgs> SymbolCollectionReceived;

        /// <inheritdoc />
        public event EventHandler<ResolvedOptionDataArgs> OptionSymbolResolved;

        /// <summary>
        /// Not raised: the host's market data keeps its instruments while it runs, so no resolved
        /// expression is removed.
        /// </summary>
        public event EventHandler<ExpressionRemovedEventArgs> ExpressionRemoved
        {
            add { }
            remove { }
        }

        /// <summary>Resolves the expression; <see cref="ExpressionResolved"/> answers with the request id.</summary>
        public uint PlaceRequest(string expression)
        {
            uint requestId = addRequest(expression);
            answer(requestId, () => EventsHelper.SafeInvoke(ExpressionResolved, this, new ResolvedExpressionArgs(requestId, resolve(expression))));
            return requestId;
        }

        /// <summary>
        /// The symbols related to the expression's instrument: the futures and FX pairs of its
        /// exchange (futures, related instruments) or the options of the series of which it is the
        /// underlying (options); <see cref="SymbolCollectionReceived"/> answers with the request id.
        /// </summary>
        public uint PlaceCollectionRequest(string expression, SymbolCollectionType symbolCollectionType)
        {
            uint requestId = addRequest(expression);
            answer(requestId, () =>
            {
                HostInstrument instrument = _marketData.Find(expression);
                IEnumerable<HostInstrument> symbols = Enumerable.Empty<HostInstrument>();
                if (instrument != null && symbolCollectionType == SymbolCollectionType.Options)
                {
                    symbols = _marketData.GetOptions(instrument.Symbol);
                }
                else if (instrument != null && symbolCollectionType != SymbolCollectionType.FormulaSymbols)
                {
                    symbols = _marketData.Instruments.Where(i => !i.IsOption && i.Exchange == instrument.Exchange
                        && (symbolCollectionType != SymbolCollectionType.Futures || i.Kind == "Future"));
                }

                var collection = new SymbolCollection(symbolCollectionType, symbols.Select(i => i.Symbol).ToList());
                EventsHelper.SafeInvoke(SymbolCollectionReceived, this, new SymbolCollectionEventArgs(requestId, collection));
            });
            return requestId;
        }

        /// <summary>
        /// Resolves the expression as the underlying of option series (or as an option of one):
        /// <see cref="OptionSymbolResolved"/> answers with the series by expiry, none for a symbol
        /// without options.
        /// </summary>
        public uint PlaceOptionRequest(string expression)
        {
            uint requestId = addRequest(expression);
            answer(requestId, () => EventsHelper.SafeInvoke(OptionSymbolResolved, this, new ResolvedOptionDataArgs(requestId, resolveOptions(expression))));
            return requestId;
        }

        /// <summary>Forgets the request; its answer, if not sent yet, is not sent.</summary>
        public void ReleaseRequest(uint requestId)
        {
            lock (_sync)
            {
                _requests.Remove(requestId);
            }
        }

        /// <inheritdoc />
        public void PrepareTradingOnSymbol(string expression)
        {
            Log.Debug("[HostExpressionResolutionManager.PrepareTradingOnSymbol] '{0}'.", expression);
        }

        private uint addRequest(string expression)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(expression, "expression");
            lock (_sync)
            {
                uint requestId = ++_lastRequestId;
                _requests.Add(requestId, expression);
                return requestId;
            }
        }

        /// <summary>Sends the answer of a request still open.</summary>
        private void answer(uint requestId, Action send)
        {
            post(() =>
            {
                bool open;
                lock (_sync)
                {
                    open = _requests.ContainsKey(requestId);
                }

                if (open)
                {
                    send();
                }
            });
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

        private IResolvedExpressionData resolve(string expression)
        {
            HostInstrument instrument = _marketData.Find(expression);
            if (instrument == null)
            {
                Log.Info("[HostExpressionResolutionManager.resolve] '{0}' is not a symbol of the host.", expression);
                return new ResolvedExpressionData(expression, null);
            }

            return new ResolvedExpressionData(expression, instrument);
        }

        private IResolvedOptionData resolveOptions(string expression)
        {
            HostInstrument instrument = _marketData.Find(expression);
            string underlying = instrument == null ? null : instrument.IsOption ? instrument.Underlying : instrument.Symbol;
            IList<HostInstrument> options = underlying == null ? new List<HostInstrument>() : _marketData.GetOptions(underlying);
            var series = options.GroupBy(o => o.Expiry).Select((g, index) => new OptionSeries
            {
                Id = index + 1,
                ExpirationDateTime = g.Key,
                DisplaySymbol = underlying + " " + g.Key.ToString("MMM yy", CultureInfo.InvariantCulture),
                Description = g.First().Description,
                MonthCode = monthCode(g.Key),
                Year = g.Key.Year.ToString(CultureInfo.InvariantCulture),
                QuareviaOptionCommodityWithCountryCode = underlying,
            }).ToList();

            int? seriesId = null;
            int strike = int.MinValue;
            if (instrument != null && instrument.IsOption)
            {
                OptionSeries own = series.FirstOrDefault(s => s.ExpirationDateTime == instrument.Expiry);
                seriesId = own.Id == 0 ? (int?)null : own.Id;
                strike = (int)instrument.Strike;
            }
            else if (series.Count > 0)
            {
                seriesId = series[0].Id;
            }

            return new ResolvedOptionData(strike, underlying ?? string.Empty, seriesId, series);
        }

        /// <summary>The futures month code of the month (F for January ... Z for December).</summary>
        private static string monthCode(DateTime date)
        {
            return "FGHJKMNQUVXZ"[date.Month - 1].ToString();
        }

        /// <summary>The resolution of one expression; an unknown one is unresolvable.</summary>
        private sealed class ResolvedExpressionData : IResolvedExpressionData, IAoExpression
        {
            private readonly HostInstrument _instrument;

            public ResolvedExpressionData(string proposedExpression, HostInstrument instrument)
            {
                ProposedExpression = proposedExpression;
                _instrument = instrument;
            }

            public string ProposedExpression { get; private set; }

            public string ExpressionQName
            {
                get { return symbol; }
            }

            public string ExpressionQNumber
            {
                get { return symbol; }
            }

            public ExpressionDataType ExpressionType
            {
                get
                {
                    if (_instrument == null) return ExpressionDataType.Unresolvable;
                    if (_instrument.IsOption) return ExpressionDataType.Option;
                    return _instrument.Kind == "Fx" ? ExpressionDataType.Currency : ExpressionDataType.Future;
                }
            }

            public string InstrumentFullSymbol
            {
                get { return symbol; }
            }

            public string CommoditySymbol
            {
                get { return _instrument == null ? string.Empty : _instrument.IsOption ? _instrument.Underlying : _instrument.Symbol; }
            }

            public string PreferenceSymbol
            {
                get { return CommoditySymbol; }
            }

            public string ShortDescription
            {
                get { return symbol; }
            }

            public string Description
            {
                get { return _instrument == null ? string.Empty : _instrument.Description; }
            }

            public string LongDescription
            {
                get { return _instrument == null ? string.Empty : _instrument.Description + " (" + _instrument.Exchange + ")"; }
            }

            public string LaunchSymbol
            {
                get { return symbol; }
            }

            public IList<Guid> QFormulaSegmentsIds
            {
                get { return new Guid[0]; }
            }

            public QFormulaInfo? QFormulaInfo
            {
                get { return null; }
            }

            public int DelayMinutes
            {
                get { return 0; }
            }

            /// <summary>-1: the host's quotes are live, not end-of-day quotes.</summary>
            public int EodDelayMinutes
            {
                get { return -1; }
            }

            public string ResolutionErrorMessage
            {
                get { return _instrument == null ? string.Format("'{0}' is not a symbol of the host.", ProposedExpression) : string.Empty; }
            }

            public bool UsesBidsAsksInBars
            {
                get { return _instrument != null && _instrument.Kind == "Fx"; }
            }

            public bool IsInverted
            {
                get { return false; }
            }

            public bool IsOptionsRelated
            {
                get { return _instrument != null && _instrument.IsOption; }
            }

            public IAoExpression AoExpression
            {
                get { return _instrument == null ? null : this; }
            }

            public string ContractRootSymbol
            {
                get { return CommoditySymbol; }
            }

            public bool HasDetailedOrderBook
            {
                get { return false; }
            }

            public bool IsFractionalVolumeSupported
            {
                get { return false; }
            }

            public bool HasReversedScale
            {
                get { return false; }
            }

            public int ExchangeId
            {
                get { return 0; }
            }

            /// <summary>The AO expression id: the instrument's symbol in the host's market data.</summary>
            string IAoExpression.Id
            {
                get { return symbol; }
            }

            private string symbol
            {
                get { return _instrument == null ? string.Empty : _instrument.Symbol; }
            }
        }

        private sealed class ResolvedOptionData : IResolvedOptionData
        {
            public ResolvedOptionData(int strike, string fullSymbol, int? optionSeriesId, IEnumerable<OptionSeries> optionSeries)
            {
                Strike = strike;
                QuareviaFullSymbol = fullSymbol;
                OptionSeriesId = optionSeriesId;
                OptionSeries = optionSeries;
            }

            public int Strike { get; private set; }
            public string QuareviaFullSymbol { get; private set; }
            public int? OptionSeriesId { get; private set; }
            public IEnumerable<OptionSeries> OptionSeries { get; private set; }
        }

        private sealed class SymbolCollection : ISymbolCollection
        {
            public SymbolCollection(SymbolCollectionType symbolCollectionType, IList<string> symbols)
            {
                SymbolCollectionType = symbolCollectionType;
                Symbols = symbols;
            }

            public SymbolCollectionType SymbolCollectionType { get; private set; }
            public IList<string> Symbols { get; private set; }
        }
    }
}
