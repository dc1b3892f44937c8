/*
 * Serves contributor metadata requests, answering at once from MetadataCache when the cache is
 * filled. Otherwise it queues the request and makes at most one IMS contributor request at a time
 * for all requests that are waiting. onResponse takes the whole waiting list under the lock and
 * resets it, so the next cache miss starts a new IMS call. A successful response is stored in the
 * cache and converted to DotNetComponentsLib contributor structures for every waiting request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Client.ImsConnection;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;
using QUAREVIA.Market.Domain.Metadata.Protocol;

namespace QUAREVIA.MetadataProvider
{
    internal sealed class ContributorManager
    {
        public ContributorManager(IImsDataAccess imsDataAccess, MetadataCache metadataCache, TimeSpan requestExecutionTimeout)
        {
            _imsDataAccess = imsDataAccess.EnsureArgumentNotNull("imsDataAccess");
            _metadataCache = metadataCache.EnsureArgumentNotNull("metadataCache");
            _requestExecutionTimeout = requestExecutionTimeout;
        }


        /// <summary>
        /// The request is returned straight away. Its data becomes available either now, from the
        /// cache, or later when onResponse completes it.
        /// </summary>
        public DotNetComponentsLib.IContributorInfoRequest MakeRequest(int requestId)
        {
            var request = new ContributorInfoRequest(requestId);

            var metadata = _metadataCache.Contributors;
            if (metadata != null)
            {
                // A cache hit records both the sent and received times at this point, because no
                // network round trip takes place.
                request.SetUpTimestamps();
                request.OnResponse(metadata.Select(toCOM).ToArray());
            }
            else
            {
                request.SetRequestSentTime();
                lock (_syncObject)
                {
                    // A null list means no contributor request is in flight. Only the first caller
                    // after a reset sends one, and later callers just add themselves to the list.
                    if (_awaitingRequests == null)
                    {
                        _awaitingRequests = new List<ContributorInfoRequest>();
                        Log.Info("[ContributorManager.GetContributorInfoRequest] Request contributors.");

                        // The request is started while the lock is still held and before this
                        // request is added to the list. The list already exists at this point, so
                        // onResponse can take it even if the response arrives quickly.
                        _imsDataAccess.RequestContributorMetadata(onResponse, _requestExecutionTimeout);
                    }
                    _awaitingRequests.Add(request);
                }
            }

            return request;
        }

        private void onResponse(MetadataResponse response, String errorDescription)
        {
            // Swaps out the waiting list under the lock. Requests queued after this start a new
            // IMS call instead of joining one that has already finished.
            IEnumerable<ContributorInfoRequest> takeRequests()
            {
                lock (_syncObject)
                {
                    IList<ContributorInfoRequest> awaitingRequests = _awaitingRequests;
                    _awaitingRequests = null;

                    return awaitingRequests;
                }
            }

            if (response == null)
            {
                if (String.IsNullOrEmpty(errorDescription))
                {
                    Log.Warn("[ContributorManager.onResponse] Empty error description.");
                }

                foreach (ContributorInfoRequest request in takeRequests())
                {
                    request.OnError(errorDescription);
                }
            }
            else
            {
                if (response.ChunkCount > 1)
                {
                    Log.Warn("[ContributorManager.onResponse] Split message received.");
                }

                // Starts as an empty array, so waiting requests still complete successfully when
                // the response carries no metadata.
                var contributorsAll = new DotNetComponentsLib.ContributorInfo[0];

                if (response.Metadata == null)
                {
                    Log.Warn("[ContributorManager.onResponse] Null metadata received.");
                }
                else
                {
                    var contributors = response.Metadata.Contributors.Values;

                    Log.Info("[ContributorManager.onResponse] Received {0} contributors.", contributors.Count);

                    // Stored in the cache so later MakeRequest calls are answered without
                    // contacting IMS.
                    _metadataCache.Contributors = contributors.ToList();

                    contributorsAll = contributors.Select(toCOM).ToArray();
                }

                foreach (ContributorInfoRequest request in takeRequests())
                {
                    request.SetResponseReceivedTime();
                    request.OnResponse(contributorsAll);
                }
            }
        }

        /// <summary>
        /// ExchangeIds and InternalIds are parallel arrays built from the same ExchangeContributors
        /// sequence, so entries at the same index belong together.
        /// </summary>
        private static DotNetComponentsLib.ContributorInfo toCOM(IContributorMetadata metadata)
        {
            var exchangeContributors = metadata.ExchangeContributors;

            return new DotNetComponentsLib.ContributorInfo()
            {
                id = metadata.ContributorId,
                Description = metadata.Description,
                name = metadata.Name,
                ExchangeIds = exchangeContributors.Select(item => item.ExchangeId).ToArray(),
                InternalIds = exchangeContributors.Select(item => item.InternalId).ToArray(),
            };
        }


        private sealed class ContributorInfoRequest : Request, DotNetComponentsLib.IContributorInfoRequest
        {
            private DotNetComponentsLib.ContributorInfo[] _contributors;

            public ContributorInfoRequest(int requestId)
                : base(requestId)
            {
            }


            public void OnResponse(DotNetComponentsLib.ContributorInfo[] data)
            {
                // Data must not be null, because IsDataAvailable depends on _contributors being
                // set.
                _contributors = QUAREVIAUtils.EnsureArgumentNotNull(data, "data");

                OnResponse();
            }

            protected override bool IsDataAvailable
            {
                get { return _contributors != null; }
            }

            public IntPtr GetData(out int count)
            {
                return PackData(_contributors, out count);
            }

            public override String ToString()
            {
                return (new ToStringUtility(typeof(ContributorInfoRequest)))
                    .AppendBase(base.ToString())
                    .ToString();
            }
        }

        private readonly IImsDataAccess _imsDataAccess;

        private readonly MetadataCache _metadataCache;

        private readonly TimeSpan _requestExecutionTimeout;

        /// <summary>
        /// Requests waiting for the contributor response that is in flight. It is null when nothing
        /// is outstanding.
        /// </summary>
        private IList<ContributorInfoRequest> _awaitingRequests;

        private readonly Object _syncObject = new Object();
    }
}
