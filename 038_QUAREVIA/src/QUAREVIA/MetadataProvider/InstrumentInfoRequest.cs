/*
 * Tracks one request that resolves instrument symbols into InstrumentInfo, with the per-symbol
 * progress kept in a SymbolResolutionRequestState. Responses, updates and cached items all merge
 * into that state. The final response either completes the request or reports the symbols still
 * unresolved as an error. Resetting the callback also notifies the owner so it can forget the
 * request.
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
    internal sealed class InstrumentInfoRequest : Request, IInstrumentInfoRequest
    {
        public InstrumentInfoRequest(int requestId, string[] instruments, InstrumentInfoRequestParams requestParams,
            RequestRemovedDelegate requestRemovedDelegate)
            : base(requestId)
        {
            _requestState = new SymbolResolutionRequestState<InstrumentInfo>(instruments, requestParams);
            _requestRemovedDelegate = requestRemovedDelegate;
        }

        public IntPtr GetData(out int instrumentsNumber)
        {
            return PackData(_requestState.Data, out instrumentsNumber);
        }

        public override string ToString()
        {
            return new ToStringUtility(GetType()).AppendBase(base.ToString()).Append("State", _requestState).ToString();
        }

        /// <summary>
        /// The state is merged before Ready is checked. Two symbols with one unresolved yield an
        /// error naming the unresolved one instead of a response.
        /// </summary>
        public void OnResponse(IEnumerable<SymbolResolutionRequestState<InstrumentInfo>.Item> instrumentInfo)
        {
            _requestState.Update(instrumentInfo);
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

        public void Update(IEnumerable<SymbolResolutionRequestState<InstrumentInfo>.Item> instrumentInfo)
        {
            _requestState.Update(instrumentInfo);
            OnUpdate();
        }

        /// <summary>
        /// Fills the state quietly. No update or response is raised here.
        /// </summary>
        public void SetCachedData(IEnumerable<SymbolResolutionRequestState<InstrumentInfo>.Item> instrumentInfo)
        {
            _requestState.Update(instrumentInfo);
        }

        public IEnumerable<SymbolResolutionRequestState<InstrumentInfo>.Item> Items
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

        /// <summary>
        /// The base reset happens before the owner is notified; without a delegate, only the base
        /// reset runs.
        /// </summary>
        protected override void OnCallbackReset()
        {
            base.OnCallbackReset();
            if (_requestRemovedDelegate != null)
            {
                _requestRemovedDelegate(this);
            }
        }

        protected override bool IsDataAvailable
        {
            get { return _requestState.Ready || Error != null; }
        }

        /// <summary>
        /// Copies the current data into a new list and wraps it read-only, so callers get a
        /// snapshot that later merges do not change.
        /// </summary>
        internal IList<InstrumentInfo> Data
        {
            get { return _requestState.Data.ToList().AsReadOnly(); }
        }

        public delegate void RequestRemovedDelegate(InstrumentInfoRequest request);
        private readonly SymbolResolutionRequestState<InstrumentInfo> _requestState;
        private readonly RequestRemovedDelegate _requestRemovedDelegate;
    }
}
