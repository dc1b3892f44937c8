// Stand-in for the native host application (not part of this code and not rebuilt): its expression
// resolution of the spread matrix's names, the futures by their spread matrix name (EPZ6) and the
// spread formulas of futures (SPREAD(EPZ6-EPH7,,,1:1)), over its resolution of its own symbols.

using System;
using System.Collections.Generic;
using System.Linq;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's expression resolution: a symbol of its market data is resolved by
    /// <see cref="HostExpressionResolutionManager"/>; a future's spread matrix name resolves to the
    /// future, and a spread formula whose legs are futures resolves as a spread whose full symbol is
    /// the formula (the host's spread matrix controller quotes it from its legs). Requests keep the
    /// ids and the answering thread of the host's resolution.
    /// </summary>
    public sealed class HostSpreadExpressionResolution : IExpressionResolutionManager
    {
        private readonly HostExpressionResolutionManager _resolution;
        private readonly HostMarketData _marketData;
        private readonly object _sync = new object();
        private readonly Dictionary<uint, IResolvedExpressionData> _answers = new Dictionary<uint, IResolvedExpressionData>();

        /// <summary>Resolves over the host's resolution of its own symbols and its market data.</summary>
        public HostSpreadExpressionResolution(HostExpressionResolutionManager resolution, HostMarketData marketData)
        {
            _resolution = QUAREVIAUtils.EnsureArgumentNotNull(resolution, "resolution");
            _marketData = QUAREVIAUtils.EnsureArgumentNotNull(marketData, "marketData");
            _resolution.ExpressionResolved += onExpressionResolved;
        }

        /// <inheritdoc />
        public event EventHandler<ResolvedExpressionArgs> ExpressionResolved;

        /// <inheritdoc />
        public event EventHandler<SymbolCollectionEventArgs> SymbolCollectionReceived
        {
            add { _resolution.SymbolCollectionReceived += value; }
            remove { _resolution.SymbolCollectionReceived -= value; }
        }

        /// <inheritdoc />
        public event EventHandler<ResolvedOptionDataArgs> OptionSymbolResolved
        {
            add { _resolution.OptionSymbolResolved += value; }
            remove { _resolution.OptionSymbolResolved -= value; }
        }

        /// <inheritdoc />
        public event EventHandler<ExpressionRemovedEventArgs> ExpressionRemoved
        {
            add { _resolution.ExpressionRemoved += value; }
            remove { _resolution.ExpressionRemoved -= value; }
        }

        /// <summary>
        /// Places the request with the host's resolution; a spread matrix name or spread formula is
        /// answered with its own data when the host's resolution answers the request.
        /// </summary>
        public uint PlaceRequest(string expression)
        {
            IList<HostOrderLeg> legs = expression == null || _marketData.Find(expression) != null ? null
                : HostSpreadMatrixController.ParseLegs(_marketData, expression);
            lock (_sync)
            {
                uint requestId = _resolution.PlaceRequest(expression);
                if (legs != null)
                {
                    _answers[requestId] = new SpreadMatrixExpressionData(expression, legs);
                }

                return requestId;
            }
        }

        /// <inheritdoc />
        public uint PlaceCollectionRequest(string expression, SymbolCollectionType symbolCollectionType)
        {
            return _resolution.PlaceCollectionRequest(expression, symbolCollectionType);
        }

        /// <inheritdoc />
        public uint PlaceOptionRequest(string expression)
        {
            return _resolution.PlaceOptionRequest(expression);
        }

        /// <inheritdoc />
        public void ReleaseRequest(uint requestId)
        {
            lock (_sync)
            {
                _answers.Remove(requestId);
            }

            _resolution.ReleaseRequest(requestId);
        }

        /// <inheritdoc />
        public void PrepareTradingOnSymbol(string expression)
        {
            _resolution.PrepareTradingOnSymbol(expression);
        }

        private void onExpressionResolved(object sender, ResolvedExpressionArgs e)
        {
            IResolvedExpressionData answer;
            lock (_sync)
            {
                if (_answers.TryGetValue(e.RequestId, out answer))
                {
                    _answers.Remove(e.RequestId);
                }
            }

            EventsHelper.SafeInvoke(ExpressionResolved, this, answer == null ? e : new ResolvedExpressionArgs(e.RequestId, answer));
        }

        /// <summary>A future by its spread matrix name, or a spread formula of futures.</summary>
        private sealed class SpreadMatrixExpressionData : IResolvedExpressionData
        {
            private readonly IList<HostOrderLeg> _legs;

            public SpreadMatrixExpressionData(string proposedExpression, IList<HostOrderLeg> legs)
            {
                ProposedExpression = proposedExpression;
                _legs = legs;
            }

            private bool isSpread
            {
                get { return _legs.Count > 1; }
            }

            public string ProposedExpression { get; private set; }
            public string ExpressionQName { get { return InstrumentFullSymbol; } }
            public string ExpressionQNumber { get { return InstrumentFullSymbol; } }
            public ExpressionDataType ExpressionType { get { return isSpread ? ExpressionDataType.Spread : ExpressionDataType.Future; } }

            /// <summary>A future's own symbol; a spread's formula as proposed.</summary>
            public string InstrumentFullSymbol { get { return isSpread ? ProposedExpression : _legs[0].Instrument.Symbol; } }
            public string CommoditySymbol { get { return HostSpreadMatrixController.RootOf(_legs[0].Instrument); } }
            public string PreferenceSymbol { get { return CommoditySymbol; } }
            public string ShortDescription { get { return ProposedExpression; } }
            public string Description { get { return string.Join(" / ", _legs.Select(leg => leg.Instrument.Description).ToArray()); } }
            public string LongDescription { get { return Description + " (" + _legs[0].Instrument.Exchange + ")"; } }
            public string LaunchSymbol { get { return InstrumentFullSymbol; } }
            public IList<Guid> QFormulaSegmentsIds { get { return new Guid[0]; } }
            public QFormulaInfo? QFormulaInfo { get { return null; } }
            public int DelayMinutes { get { return 0; } }
            public int EodDelayMinutes { get { return -1; } }
            public string ResolutionErrorMessage { get { return string.Empty; } }
            public bool UsesBidsAsksInBars { get { return false; } }
            public bool IsInverted { get { return false; } }
            public bool IsOptionsRelated { get { return false; } }
            public IAoExpression AoExpression { get { return null; } }
            public string ContractRootSymbol { get { return CommoditySymbol; } }
            public bool HasDetailedOrderBook { get { return false; } }
            public bool IsFractionalVolumeSupported { get { return false; } }
            public bool HasReversedScale { get { return false; } }
            public int ExchangeId { get { return 0; } }
        }
    }
}
