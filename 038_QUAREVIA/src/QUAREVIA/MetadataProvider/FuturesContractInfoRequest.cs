/*
 * Tracks one request that resolves a set of futures symbols into FuturesContractInfo, keeping the
 * per-symbol state in a SymbolResolutionRequestState. Final responses, incremental updates and
 * cached items are all merged into that same state. Only the final response decides between
 * completion and an error that names the unresolved symbols. When the base resets the callback,
 * the owner is told through the removal delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Client.ImsConnection;
using DotNetComponentsLib;

namespace QUAREVIA.MetadataProvider
{
    internal sealed class FuturesContractInfoRequest : Request, IFuturesContractInfoRequest
    {
        public FuturesContractInfoRequest(int requestId, string[] symbols, InstrumentInfoRequestParams requestParams,
            RequestRemovedDelegate requestRemovedDelegate)
            : base(requestId)
        {
            _requestState = new SymbolResolutionRequestState<FuturesContractInfo>(symbols, requestParams);
            _requestRemovedDelegate = requestRemovedDelegate;
        }

        public IntPtr GetData(out int futuresNumber)
        {
            return PackData(_requestState.Data, out futuresNumber);
        }

        /// <summary>
        /// Runs the base reset first and then lets the owner drop this request; a null delegate
        /// means no owner is notified.
        /// </summary>
        protected override void OnCallbackReset()
        {
            base.OnCallbackReset();
            if (_requestRemovedDelegate != null)
            {
                _requestRemovedDelegate(this);
            }
        }

        /// <summary>
        /// An error set through OnError also makes this true, not only full resolution.
        /// </summary>
        protected override bool IsDataAvailable
        {
            get { return _requestState.Ready || Error != null; }
        }

        public override string ToString()
        {
            return new ToStringUtility(GetType()).AppendBase(base.ToString()).Append("State", _requestState).ToString();
        }

        /// <summary>
        /// After the merge, any symbol still pending turns the final answer into an error. For
        /// example, symbols A and B with only A resolved produce a message listing B.
        /// </summary>
        public void OnResponse(IEnumerable<SymbolResolutionRequestState<FuturesContractInfo>.Item> futuresContractInfo)
        {
            _requestState.Update(futuresContractInfo);
            if (Ready)
            {
                OnResponse();
            }
            else
            {
                var pendingSymbols = _requestState.GetPendingSymbols();
                OnError(string.Format("Some instruments haven't been resolved: {0}.",
                    pendingSymbols.ArrayToString()));
            }
        }

        public void Update(IEnumerable<SymbolResolutionRequestState<FuturesContractInfo>.Item> futuresContractInfo)
        {
            _requestState.Update(futuresContractInfo);
            OnUpdate();
        }

        /// <summary>
        /// Merges items without calling OnUpdate, so cached results raise no notification on their
        /// own.
        /// </summary>
        public void SetCachedData(IEnumerable<SymbolResolutionRequestState<FuturesContractInfo>.Item> futuresContractInfo)
        {
            _requestState.Update(futuresContractInfo);
        }

        public IEnumerable<SymbolResolutionRequestState<FuturesContractInfo>.Item> Items
        {
            get { return _requestState.Items; }
        }

        public IEnumerable<string> Symbols
        {
            get { return _requestState.Symbols; }
        }

        public InstrumentInfoRequestParams Params
        {
            get { return _requestState.Params; }
        }

        public delegate void RequestRemovedDelegate(FuturesContractInfoRequest request);
        private readonly SymbolResolutionRequestState<FuturesContractInfo> _requestState;
        private readonly RequestRemovedDelegate _requestRemovedDelegate;
    }
}
