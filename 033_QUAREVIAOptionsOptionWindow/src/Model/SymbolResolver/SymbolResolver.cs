/*
 * Resolves an option symbol through the expression resolution manager, one request at a time, and
 * reports the outcome through Status, ResolvedData and two events. The constructor hooks the
 * manager's resolved and removed events and Release unhooks them, so Release must be called to
 * detach. Resolve drops any earlier request before placing a new one and stores its id; both
 * handlers ignore events whose request id differs from that stored id. Between requests
 * ResolvedData holds a shared empty instance.
 */
namespace QUAREVIA.Options.OptionWindow.Model.SymbolResolver
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
    using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
    using QUAREVIA.Options.OptionWindow.Model.SymbolResolverContract;

    internal sealed class SymbolResolver : ISymbolResolver, ISymbolResolutionTracker, IReleasable
    {
        private readonly IDataflowTracker _dataflowTracker;
        private IExpressionResolutionManager _expressionResolutionManager;
        /// <summary>
        /// Id of the open request, or null when none is open; while null, events carrying an id are
        /// ignored.
        /// </summary>
        private uint? _symbolRequestId;

        public SymbolResolver(IExpressionResolutionManager expressionResolutionManager, IDataflowTracker dataflowTracker)
        {
            this._expressionResolutionManager = expressionResolutionManager;
            this._dataflowTracker = dataflowTracker;
            this.Status = ResolutionStatus.NotStarted;

            _expressionResolutionManager.OptionSymbolResolved += this.onOptionSymbolResolved;
            _expressionResolutionManager.ExpressionRemoved += this.onExpressionRemoved;
        }

        public event EventHandler<EventArgs> StatusChanged;

        public event EventHandler<EventArgs> SymbolRemoved;

        public IResolvedOptionData ResolvedData { get; private set; } = EmptyResolvedOptionData.Instance;

        public ResolutionStatus Status { get; private set; }

        public void Resolve(string symbol)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(symbol, "symbol");

            Log.Info("[SymbolResolver.Resolve] Symbol: {0}.", symbol);
            // since the symbol is produced by the symbol resolver and the resolver depends on the symbol to do its job, we cannot 
            // extract the input checkpoint here: this would be a cycle dependency
            _dataflowTracker.ReportCheckpoint(this, DataflowCheckpoint.SymbolResolutionBegin);

            // Releasing first resets Status to NotStarted and ResolvedData to empty; Status is
            // then set to InProgress for the new request.
            this.releaseRequest();
            this.Status = ResolutionStatus.InProgress;
            this._symbolRequestId = _expressionResolutionManager.PlaceOptionRequest(symbol);
        }

        public void Release()
        {
            // Clears any open request before detaching; StatusChanged is not raised for this
            // reset.
            this.releaseRequest();

            _expressionResolutionManager.OptionSymbolResolved -= this.onOptionSymbolResolved;
            _expressionResolutionManager.ExpressionRemoved -= this.onExpressionRemoved;
        }

        private void onExpressionRemoved(object sender, ExpressionRemovedEventArgs e)
        {
            if (this._symbolRequestId != e.RequestId)
            {
                return;
            }

            // Only reports the removal; the request id, status and data are left as they are.
            this.SymbolRemoved?.Invoke(this, EventArgs.Empty);
        }

        private void onOptionSymbolResolved(object sender, ResolvedOptionDataArgs e)
        {
            if (this._symbolRequestId != e.RequestId)
            {
                return;
            }

            // An empty OptionSeries list counts as Unresolved even though the manager answered.
            this.Status = e.ResolvedOptionData.OptionSeries.Any() ? ResolutionStatus.Resolved : ResolutionStatus.Unresolved;
            this.ResolvedData = e.ResolvedOptionData;
            Log.Info("[SymbolResolver.onOptionSymbolResolved] status: {0}", this.Status);
            // Raised after Status and ResolvedData are both updated, so handlers read a matching
            // pair.
            this.StatusChanged?.Invoke(this, EventArgs.Empty);
        }

        private void releaseRequest()
        {
            if (!this._symbolRequestId.HasValue)
            {
                return;
            }

            _expressionResolutionManager.ReleaseRequest(this._symbolRequestId.Value);
            this._symbolRequestId = null;
            // Status and data are reset only when a request was open; with none, they are left
            // untouched.
            this.ResolvedData = EmptyResolvedOptionData.Instance;
            this.Status = ResolutionStatus.NotStarted;
        }

        /// <summary>
        /// Result used when no request is open: int.MinValue strike, empty symbol, no series id and
        /// an empty series list.
        /// </summary>
        private sealed class EmptyResolvedOptionData : IResolvedOptionData
        {
            public static readonly EmptyResolvedOptionData Instance = new EmptyResolvedOptionData();

            private EmptyResolvedOptionData()
            {
            }

            public int Strike
            {
                get { return int.MinValue; }
            }

            public string QuareviaFullSymbol
            {
                get { return string.Empty; }
            }

            public int? OptionSeriesId
            {
                get { return null; }
            }

            public IEnumerable<OptionSeries> OptionSeries
            {
                get { return new OptionSeries[0]; }
            }
        }
    }
}
