/*
 * Drives the splash screen's headline feed. Start subscribes to cache completions and filter
 * changes, then logs in through the login manager. When the connection is restored, the service
 * facade is handed to the cache and headlines are requested for every filter. A completed request
 * that returns at least HeadlinesCount items marks its filter active, but only results for the
 * current filter are raised through DataChanged. Once the preload has been sent and the cache
 * reports no pending requests, the next completion logs out. Stop undoes the subscriptions and
 * does nothing when not started.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.News.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.News.Domain.DataContract;
using QUAREVIA.News.Service.CacheContract;
using QUAREVIA.News.System.SplashScreen.ClientContract.FilterManager;
using QUAREVIA.News.System.SplashScreen.ClientContract.Model;
using QUAREVIA.News.Utility;
using QUAREVIA.News.OBVONIA.ApplicationWrapper;

namespace QUAREVIA.News.System.SplashScreen.Client.Model
{
	public sealed class SplashModel : ISplashModel
	{
		#region Constructors if any

		/// <summary>
		/// All three arguments must be non-null. The login manager is taken from a factory, not
		/// from the caller.
		/// </summary>
		public SplashModel(string enablements, IFilterManager filterManager, ISplashModelCache splashModelCache)
		{
			_filterManager = Guard.ArgumentNotNull(filterManager, "filterManager");
			_cache = Guard.ArgumentNotNull(splashModelCache, "splashModelCache");
			_enablements = Guard.ArgumentNotNull(enablements, "enablements");
			_loginManager = LoginManagerFactory.GetInstance();
			_werePreloadRequestsSent = false;
		}

		#endregion

		#region Implementation of ISplashModel

		#region Properties
		#endregion

		#region Events

		public event DataEventHandler<IEnumerable<IHeadline>> DataChanged;

		#endregion

		#region Public Methods

		/// <summary>
		/// Repeated calls while started are ignored. Handlers are attached before Login, so a
		/// status change raised during Login reaches its handler. If any login step throws, the
		/// exception is reported and Stop detaches what was attached.
		/// </summary>
		public void Start(UInt16 headlinesCount)
		{
			if (_isStarted)
			{
				return;
			}
			_isStarted = true;

			_cache.HeadlinesCount = headlinesCount;
			_cache.RequestHeadlinesCompleted += cache_OnRequestHeadlinesCompleted;
			_filterManager.FilterChanged += filterManager_OnFilterChanged;

			try
			{
				_loginManager.SubscribeToConnectionStatusChangedEvent(loginManager_OnConnectionStatusChanged);
				_loginManager.Start();
				_loginManager.Login(GetType().Name, string.Empty, _enablements);
			}
			catch (Exception ex)
			{
				ExceptionGuard.ProcessException(ex, string.Format("[{0}]: Login - exception in the LoginManager.Login", GetType().Name));
				Stop();
			}
		}

		/// <summary>
		/// Does nothing unless started. The filter manager is stopped and logout runs before the
		/// login manager itself is stopped. _isStarted is cleared last, so Start can run again.
		/// </summary>
		public void Stop()
		{
			if (!_isStarted)
			{
				return;
			}
			_filterManager.FilterChanged -= filterManager_OnFilterChanged;
			_filterManager.Stop();
			_cache.RequestHeadlinesCompleted -= cache_OnRequestHeadlinesCompleted;
			logout();
			_loginManager.Stop();
			_isStarted = false;
		}

		#endregion

		#endregion

		#region Private Methods

		private void filterManager_OnFilterChanged(object sender, EventArgs e)
		{
			_cache.RequestHeadlinesAsync(_filterManager.CurrentFilter);
		}

		private void preloadAllFilterResults()
		{
			foreach (var filter in _filterManager.Filters)
			{
				_cache.RequestHeadlinesAsync(filter);
			}
			// Set only after every request has been issued, so logoutIfNecessary cannot end the
			// session while the preload is still being queued.
			_werePreloadRequestsSent = true;
		}

		private void cache_OnRequestHeadlinesCompleted(object sender, RequestHeadlinesCompletedEventArgs e)
		{
			try
			{
				// Runs on every completion, including short results that are dropped just below.
				logoutIfNecessary();
				// Example: with HeadlinesCount 10, a result of 7 headlines returns here. The
				// filter is not activated and DataChanged is not raised.
				if (e.Results.Count < _cache.HeadlinesCount)
				{
					return;
				}
				// The filter is marked active even when it is not the current one; only the
				// current filter's results reach listeners.
				_filterManager.SetFilterActive(e.Filter);
				if (e.Filter != _filterManager.CurrentFilter)
				{
					return;
				}
				// Copying into a new array gives listeners a collection separate from e.Results.
				var headlines = new IHeadline[e.Results.Count];
				e.Results.CopyTo(headlines, 0);
				onDataChanged(headlines);
			}
			catch(Exception ex)
			{
				ExceptionGuard.ProcessException(ex, string.Format("[{0}]: cache_OnHeadlineRequestCompleted - exception in the headline request completion", GetType().Name));
			}
		}

		private void loginManager_OnConnectionStatusChanged(object sender, ConnectionStatusChangedEventArgs e)
		{
			if (e.ConnectionStatus == ConnectionStatus.csRestored)
			{
				processConnectedStatus();
			}
		}

		private void processConnectedStatus()
		{
			//Register with model cache
			Log.Debug("[{0}]: Connected.", typeof(SplashModel));

			if (_loginManager.ServiceFacade != null)
			{
				_cache.SetServiceFacade(_loginManager.ServiceFacade);
				//preload headlines for all filters
				preloadAllFilterResults();
			}
		}

		private void logoutIfNecessary()
		{
			// Logs out only after the preload was sent and the cache has no outstanding requests.
			if (_werePreloadRequestsSent && !_cache.HasRequests)
			{
				logout();
			}
		}

		private void onDataChanged(IEnumerable<IHeadline> results)
		{
			var handler = DataChanged;
			if (handler != null)
			{
				handler(this, new DataEventArgs<IEnumerable<IHeadline>>(results));
			}	
		}

		private void logout()
		{
			try
			{
				// Only an active session is torn down. The facade is removed from the cache before
				// the status handler is unsubscribed and Logout is called. Errors are reported,
				// not rethrown.
				if (_loginManager.IsSessionActive)
				{
					_cache.RemoveServiceFacade();
					_loginManager.UnSubscribeToConnectionStatusChangedEvent(loginManager_OnConnectionStatusChanged);
					_loginManager.Logout();
				}
			}
			catch(Exception ex)
			{
				ExceptionGuard.ProcessException(ex, string.Format("[{0}]: logout - exception in the LoginManager", GetType().Name));
			}
		}

		#endregion

		#region Fields
		private readonly string _enablements;
		private bool _isStarted;
		private readonly ISplashModelCache _cache;
		private readonly IFilterManager _filterManager;
		private bool _werePreloadRequestsSent;
		private readonly ILoginManager _loginManager;
		#endregion
	}
}
