/*
 * Fetches dialect user-interface data, combining concurrent callers for the same dialect code into
 * a single IMS request. The first caller for a dialect creates the IMS request and its waiting
 * list. Later callers for that dialect join the list until a response or error arrives. Then the
 * list is removed under the lock and each request is completed outside it.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Client.ImsConnection;
using QUAREVIA.Market.Domain.Metadata.Protocol;

namespace QUAREVIA.MetadataProvider
{
    public sealed class DialectUserInterfaceManager
    {
        private readonly IImsDataAccess _imsDataAccess;

        /// <summary>
        /// Waiting requests keyed by dialect code. A key is present only while an IMS request for
        /// that dialect is outstanding.
        /// </summary>
        private Dictionary<byte, IList<DialectUserInterfaceInfoRequest>> _awaitingRequests;

        private readonly TimeSpan _requestExecutionTimeout;

        private readonly object _syncObject = new object();


        public DialectUserInterfaceManager(IImsDataAccess imsDataAccess, TimeSpan requestExecutionTimeout)
        {
            _imsDataAccess = imsDataAccess.EnsureArgumentNotNull("imsDataAccess");
            _requestExecutionTimeout = requestExecutionTimeout;
            _awaitingRequests = new Dictionary<byte, IList<DialectUserInterfaceInfoRequest>>();
        }


        /// <summary>
        /// The returned request is completed later, by onResponse or setRequestsError.
        /// </summary>
        public DotNetComponentsLib.IDialectUserInterfaceInfoRequest GetDialectUserInterfaceInfo(int requestId, byte dialectCode, String revision)
        {
            Log.Info("[DialectUserInterfaceManager.GetDialectUserInterfaceInfo] requestId={0};dialectCode={1};revision={2};", requestId, dialectCode, revision);

            var infoRequest = new DialectUserInterfaceInfoRequest(requestId, dialectCode);
            infoRequest.SetRequestSentTime();

            // Stays null unless this caller is the first one for the dialect. The IMS call is then
            // made after the lock is released.
            DialectUserInterfaceRequest request = null;

            lock (_syncObject)
            {
                IList<DialectUserInterfaceInfoRequest> requests;

                if (_awaitingRequests.TryGetValue(dialectCode, out requests))
                {
                    requests.Add(infoRequest);
                }
                else
                {
                    // Only the first caller's revision is sent. Callers that join the list later
                    // share that response whatever revision they passed.
                    request = new DialectUserInterfaceRequest(dialectCode, revision);
                    requests = new List<DialectUserInterfaceInfoRequest>() { infoRequest };

                    _awaitingRequests.Add(dialectCode, requests);
                }
            }

            if (request != null)
            {
                // The lambda captures dialectCode so the error path can still find the waiting
                // list when no response object is returned.
                _imsDataAccess.RequestDialectUserInterfaceData(request,
                    (response, errorDescription) => { onResponse(dialectCode, response, errorDescription); },
                    _requestExecutionTimeout);
            }

            return infoRequest;
        }


        private void onResponse(byte dialectCode, DialectUserInterfaceResponse response, String errorDescription)
        {
            if (response == null)
            {
                if (String.IsNullOrEmpty(errorDescription))
                {
                    Log.Warn("[DialectUserInterfaceManager.onResponse] Empty error description for dialect {0}.", dialectCode);
                }

                setRequestsError(dialectCode, errorDescription);
            }
            else
            {
                IList<DialectUserInterfaceInfoRequest> requests;

                lock (_syncObject)
                {
                    // The success path looks up the list by the dialect code in the response, not
                    // the captured code. The two are expected to match.
                    _awaitingRequests.TryGetValue(response.DialectCode, out requests);

                    if (requests != null)
                    {
                        _awaitingRequests.Remove(response.DialectCode);
                    }
                }

                // Requests are completed outside the lock, so their callbacks can issue new
                // requests for the same dialect.
                if (requests != null)
                {
                    foreach (var req in requests)
                    {
                        req.SetResponseReceivedTime();
                        req.OnResponse(response);
                    }
                }
            }
        }


        /// <summary>
        /// Removes and fails every request waiting on the dialect. No received time is recorded for
        /// them.
        /// </summary>
        private void setRequestsError(byte dialectCode, String errorDescription)
        {
            IList<DialectUserInterfaceInfoRequest> requests;

            lock (_syncObject)
            {
                if (_awaitingRequests.TryGetValue(dialectCode, out requests))
                {
                    _awaitingRequests.Remove(dialectCode);
                }
            }

            if (requests != null)
            {
                foreach (var req in requests)
                {
                    req.OnError(errorDescription);
                }
            }
        }
    }
}
