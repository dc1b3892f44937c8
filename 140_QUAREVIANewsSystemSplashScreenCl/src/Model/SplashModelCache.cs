using System;
using System.Collections.Generic;
using System.Threading;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.News.Domain.Data;
using QUAREVIA.News.Domain.DataContract;
using QUAREVIA.News.Domain.DataContract.Collections;
using QUAREVIA.News.Service.CacheContract;
using QUAREVIA.News.System.SplashScreen.ClientContract.Model;
using QUAREVIA.News.Utility;

namespace QUAREVIA.News.System.SplashScreen.Client.Model
{
    /// <summary>
    /// Keeps the headlines of each filter once the news service has answered, so that the splash
    /// screen can show them again after its session has ended. A request for a filter already
    /// answered is completed from the cache; any other is sent to the service facade on a worker
    /// thread, once per filter at a time. Completions are raised on worker threads.
    /// </summary>
    public sealed class SplashModelCache : ISplashModelCache
    {
        private readonly object _syncRoot = new object();
        private readonly Dictionary<string, IHeadlineCollection> _results = new Dictionary<string, IHeadlineCollection>();
        private readonly List<string> _pendingFilters = new List<string>();
        private IServiceFacade _serviceFacade;
        private ushort _headlinesCount;

        /// <summary>
        /// Raised when the headlines of a requested filter are known.
        /// </summary>
        public event EventHandler<RequestHeadlinesCompletedEventArgs> RequestHeadlinesCompleted;

        /// <summary>
        /// Whether requests to the news service are still unanswered.
        /// </summary>
        public bool HasRequests
        {
            get
            {
                lock (_syncRoot)
                {
                    return _pendingFilters.Count > 0;
                }
            }
        }

        /// <summary>
        /// How many headlines are asked for per filter.
        /// </summary>
        public ushort HeadlinesCount
        {
            get
            {
                lock (_syncRoot)
                {
                    return _headlinesCount;
                }
            }
            set
            {
                lock (_syncRoot)
                {
                    _headlinesCount = value;
                }
            }
        }

        /// <summary>
        /// Sets the facade through which the news service is asked.
        /// </summary>
        public void SetServiceFacade(IServiceFacade serviceFacade)
        {
            lock (_syncRoot)
            {
                _serviceFacade = Guard.ArgumentNotNull(serviceFacade, "serviceFacade");
            }
        }

        /// <summary>
        /// Forgets the facade; from now on only cached filters are answered.
        /// </summary>
        public void RemoveServiceFacade()
        {
            lock (_syncRoot)
            {
                _serviceFacade = null;
            }
        }

        /// <summary>
        /// Requests the headlines of <paramref name="filter"/>; the answer comes through
        /// <see cref="RequestHeadlinesCompleted"/>.
        /// </summary>
        public void RequestHeadlinesAsync(string filter)
        {
            Guard.ArgumentNotNull(filter, "filter");
            IHeadlineCollection cached;
            IServiceFacade serviceFacade = null;
            lock (_syncRoot)
            {
                if (!_results.TryGetValue(filter, out cached))
                {
                    if (_pendingFilters.Contains(filter))
                    {
                        return;
                    }

                    serviceFacade = _serviceFacade;
                    if (serviceFacade == null)
                    {
                        Log.Warn("[{0}]: RequestHeadlinesAsync - no news service for filter '{1}'", GetType().Name, filter);
                        return;
                    }

                    _pendingFilters.Add(filter);
                }
            }

            if (cached != null)
            {
                ThreadPool.QueueUserWorkItem(state => onRequestHeadlinesCompleted(filter, cached));
            }
            else
            {
                ThreadPool.QueueUserWorkItem(state => requestFromService(serviceFacade, filter));
            }
        }

        private void requestFromService(IServiceFacade serviceFacade, string filter)
        {
            IHeadlineCollection results = null;
            try
            {
                results = serviceFacade.GetHeadlines(filter, HeadlinesCount);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[{0}]: requestFromService - request of filter '{1}' failed", GetType().Name, filter);
            }

            // The request leaves the pending list before its completion is raised, so that a
            // handler sees whether other requests are still unanswered.
            lock (_syncRoot)
            {
                if (results != null)
                {
                    _results[filter] = results;
                }

                _pendingFilters.Remove(filter);
            }

            onRequestHeadlinesCompleted(filter, results ?? new HeadlineCollection(new IHeadline[0]));
        }

        private void onRequestHeadlinesCompleted(string filter, IHeadlineCollection results)
        {
            EventsHelper.SafeInvoke(RequestHeadlinesCompleted, this, new RequestHeadlinesCompletedEventArgs(filter, results));
        }
    }
}
