/*
 * Manages one shared login over an injected IUserSession. AsyncLogin runs DoLogin on a pool
 * thread, and asynchLoginCallbackHandler reports the result: it runs queued callbacks on success
 * and starts a relogin after a SocketException. startRelogin repeats DoLogin with random, growing
 * delays from ReloginDelayCalculator until one attempt succeeds. Session status changes become
 * TypeOfConnectionDynamic events, and a drop caused by NetworkProblems also starts a relogin. The
 * instance comes from GetInstance, and most operations throw until the session has been injected.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Exceptions;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.IM.Service.ClientContract;
using QUAREVIA.IM.Service.ClientContract.Events;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Metadata.Service.LoginContract;
using System.Windows.Forms;
using System.Threading;
using System.Net.Sockets;
using QUAREVIA.Framework.Core.Utility.SafeEvents;

namespace QUAREVIA.IM.Service.Login
{
	/// <summary>
	/// The Initial values are raised for the first reported status and the other two for every
	/// later change; see onConnectionDynamic.
	/// </summary>
	public enum TypeOfConnectionDynamic
	{
		InitialLogInSuccessful=0,
		InitialLogInError=1,
		ConnectionLost=2,
		ConnectionReestablished=3
	}

	public class SoapLoginModule : IConsumer<IUserSession>
	{
		/// <summary>
		/// Note:  This is a very complicated class.  Beware.
		/// </summary>

		#region RELOGIN_DELAY_CALCULATOR CLASS

		private class ReloginDelayCalculator
		{
			#region RE-LOGIN DELAY TUNING VARIABLES
			// These values can be changed to tweak the relogin times.

			const int NUMBER_OF_RELOGIN_TRIES_BEFOR_INCREMENT		= 5;	// number of relogin tries to reach limit on login time

			const int RELOGIN_DELAY_FINAL_LOWER_LIMIT				= 180000;	// this is equal to 3 mins
			const int RELOGIN_DELAY_FINAL_UPPER_LIMIT				= 300000;	// this is equal to 5 mins

			const int RELOGIN_DELAY_INITIAL_LOWER_LIMIT				= 2000;	// 2 seconds
			const int RELOGIN_DELAY_INITIAL_UPPER_LIMIT				= 10000;	// 10 seconds

			#endregion

			private int _currentReloginTryNumber;
			private int _reloginDelayActualLowerLimit	= RELOGIN_DELAY_INITIAL_LOWER_LIMIT;
			private int _reloginDelayActualUpperLimit	= RELOGIN_DELAY_INITIAL_UPPER_LIMIT;
			
			private readonly Random		_random	= new Random();

			public ReloginDelayCalculator()
			{
				ResetReloginDelayLimits();
			}

			/// <summary>
			/// Random.Next excludes the upper bound, so with the initial limits the delay is 2000
			/// to 9999 ms.
			/// </summary>
			public int GetReloginDelay()
			{
				return _random.Next(_reloginDelayActualLowerLimit, _reloginDelayActualUpperLimit);
			}

			/// <summary>
			/// Calls 1 to 5 only raise the counter to 5. Call 6 doubles the limits to 4000–20000
			/// and restarts the count, and call 11 doubles them again. From 32000–160000 the next
			/// doubling gives 64000–320000, which passes the upper cap, so both limits are clamped
			/// to 180000–300000.
			/// </summary>
			public void IncrementReloginDelayLimits()
			{
				if(_currentReloginTryNumber == NUMBER_OF_RELOGIN_TRIES_BEFOR_INCREMENT)
				{
					_currentReloginTryNumber = 0;

					// Once the limits are clamped, the lower limit equals its cap, so this test
					// fails and no further doubling occurs.
					if (_reloginDelayActualLowerLimit<RELOGIN_DELAY_FINAL_LOWER_LIMIT&&_reloginDelayActualUpperLimit<RELOGIN_DELAY_FINAL_UPPER_LIMIT)
					{
						_reloginDelayActualLowerLimit*=2;
						_reloginDelayActualUpperLimit*=2;
						if(_reloginDelayActualLowerLimit>RELOGIN_DELAY_FINAL_LOWER_LIMIT||_reloginDelayActualUpperLimit>RELOGIN_DELAY_FINAL_UPPER_LIMIT)
						{
							_reloginDelayActualLowerLimit = RELOGIN_DELAY_FINAL_LOWER_LIMIT;
							_reloginDelayActualUpperLimit = RELOGIN_DELAY_FINAL_UPPER_LIMIT;
						}
					}
				}
				_currentReloginTryNumber++;
			}

			public void ResetReloginDelayLimits()
			{
				_currentReloginTryNumber		= 0;
				_reloginDelayActualLowerLimit	= RELOGIN_DELAY_INITIAL_LOWER_LIMIT;
				_reloginDelayActualUpperLimit	= RELOGIN_DELAY_INITIAL_UPPER_LIMIT;
			}

		}

		#endregion

		#region CONSTRUCTOR AND SINGLETON STUFF

		/// <summary>
		/// Guards creation of the single instance in GetInstance.
		/// </summary>
		private static readonly object	_creationalSyncRoot = new object();

		/// <summary>
		/// Serializes access to _loginCallback and _reloginRunning, and the relogin start check,
		/// across the caller's thread and the pool threads.
		/// </summary>
		private readonly object									_loginSyncRoot;
		private ILoginInformation								_login;
		private EventHandler<SoapLoginEventArgs>               		_loginEventHandler;
		/// <summary>
		/// DoLogin sets this to the exception of the last attempt, or null on success. Both the
		/// callback handler and the relogin loop read it.
		/// </summary>
		private Exception										_loginException;
		private IUserSession									_session;
		/// <summary>
		/// _tryingToRelogin is true while any DoLogin call runs, first login or relogin.
		/// _reloginRunning marks an active startRelogin loop so that a second one returns at once.
		/// </summary>
		private bool                                            _tryingToRelogin;
		private bool                                            _reloginRunning;
		private readonly ReloginDelayCalculator							_reloginDelayCalculator = new ReloginDelayCalculator();
		private EventsHelperT<EventHandler<ConnectionDynamicEventArgs>> _connectionDynamicEvent
			= new EventsHelperT<EventHandler<ConnectionDynamicEventArgs>>(safeInvokeErrorHandler);
		private object _connectionDynamicSynchRoot = new object();
		

		/// <summary>
		/// Private so that instances come only from GetInstance. Registering as a consumer lets the
		/// injector supply the IUserSession later through InjectComponent.
		/// </summary>
		private SoapLoginModule()
		{
			_loginSyncRoot = new object();
            DependencyInjector.AddConsumer<IUserSession>(this);
		}


		private void onConnectionDynamic(Boolean newStatus)
		{
			lock (this._connectionDynamicSynchRoot)
			{
				// An event is raised only for a status that differs from the last one raised, and
				// only when there is a subscriber. Without subscribers _lastConnectionStatus is
				// not updated. A null last status always counts as different.
				if (newStatus != _lastConnectionStatus && _connectionDynamicEvent.InvocationCount>0)
				{
					TypeOfConnectionDynamic typeOfConnectionDynamic;
					// When no status has been raised yet, the first one is reported as an initial
					// login result. For example, false gives InitialLogInError, and a later true
					// gives ConnectionReestablished.
					if (!_lastConnectionStatus.HasValue)
					{
						typeOfConnectionDynamic=newStatus ? TypeOfConnectionDynamic.InitialLogInSuccessful : TypeOfConnectionDynamic.InitialLogInError;
					}
					else
					{
						typeOfConnectionDynamic=newStatus ? TypeOfConnectionDynamic.ConnectionReestablished : TypeOfConnectionDynamic.ConnectionLost;
					}
					
					this._lastConnectionStatus = newStatus;
                    _connectionDynamicEvent.SafeInvoke(this, new ConnectionDynamicEventArgs(typeOfConnectionDynamic));						
				}
			}
		}

        private void _session_ConnectionStatusChanged(object sender, ConnectionStatusChangedEventArgs e)
        {
            onConnectionDynamic(e.IsConnected);
            // Only drops caused by network problems start a relogin; a drop for any other reason
            // is reported but not retried.
            if (!e.IsConnected && e.StatusChangeReason == StatusChangeReason.NetworkProblems)
                StartAsynchRelogin();
        }

        #region IConsumer<IUserSession> Members

        /// <summary>
        /// Subscribing here links session status changes to onConnectionDynamic and to the relogin
        /// path.
        /// </summary>
        void IConsumer<IUserSession>.InjectComponent(IUserSession component)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            _session = component;
            _session.ConnectionStatusChanged += new EventHandler<ConnectionStatusChangedEventArgs>(_session_ConnectionStatusChanged);

        }

        #endregion


        private static SoapLoginModule _instance;

		/// <summary>
		/// The lock makes concurrent first calls share one instance.
		/// </summary>
		public static SoapLoginModule GetInstance()
		{
			lock (_creationalSyncRoot)
			{
				if (_instance == null)
				{
					_instance = new SoapLoginModule();
				}
			}
			return _instance;
		}

		#endregion

		public bool LoggedIn
		{
			get
			{
				if(_session==null)
					return false;
				return _session.IsConnected;
			}
		}

		public bool TryingToRelogin
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _tryingToRelogin; }
		}

		public void Logout()
		{
			if(_session != null)
				_session.Logout();
		}


		private event MethodInvoker _loginCallback;

		private delegate void AsyncLoginDelegate(ILoginInformation login, int delayBeforeLogin);
		private delegate void AsyncReloginDelegate();

		/// <summary>
		/// Runs on a pool thread in both login paths, and the optional sleep is the relogin
		/// backoff. The session receives the password and its HashUtility hash joined by a comma.
		/// Exceptions are never rethrown; they are stored in _loginException for the caller.
		/// </summary>
		private void DoLogin(ILoginInformation login, int loginDelay)
		{
			_tryingToRelogin	= true;

			if(loginDelay > 0)
				Thread.Sleep(loginDelay);

			_loginException = null;

			try
			{
				var hashPassword = string.Format(@"{0},{1}", login.Password, HashUtility.GenerateHash(login.Password));
				_session.Login(login.UserName, hashPassword);
				_tryingToRelogin	= false;
			}
			catch(Exception ex)
			{
				_tryingToRelogin	= false;
				_loginException		= ex;
			}
		}

		private void prepareToLogin(ILoginInformation login)
		{
			// A null login keeps the previous _login, so a repeated AsyncLogin with null reuses
			// the last credentials.
			if(login != null)_login = login;
		}


		/// <summary>
		/// Completion callback of the BeginInvoke in AsyncLogin. The delegate passed as state is
		/// needed to call EndInvoke.
		/// </summary>
		private void asynchLoginCallbackHandler(IAsyncResult ar)
		{
			Log.Debug("Login complete");
			
			((AsyncLoginDelegate)ar.AsyncState).EndInvoke(ar);

			// The handler hears about every attempt started by AsyncLogin, whether it succeeds or
			// fails, but not about relogin attempts.
			if (_loginEventHandler != null)
			{
				_loginEventHandler(this, new SoapLoginEventArgs(_login, _loginException));
			}

			if(_loginException == null)
			{
				// Queued callbacks run once, under the lock, and the list is then cleared.
				lock(_loginSyncRoot)
				{
					if(_loginCallback != null)
					{
						_loginCallback();
						_loginCallback = null;
					}
				}
			}
			else
			{
				// A login refused because a session already exists is not reported as a connection
				// loss.
				if(_loginException.Message!=@"Session already established")
					onConnectionDynamic(false);

				if (_loginException is SocketException)
				{
					// SocketException may occur in case when Login can't connect to remote server.
					// For example, there is a problem in a network.
					// Here we automatically try to relogin when connection is recovered 
					StartAsynchRelogin();
				}
			}
		}

		private void startRelogin()
		{
			lock(_loginSyncRoot)
			{
				// Checked under the lock, so only one relogin loop runs. None starts without
				// stored credentials, while an attempt is in progress, or when the session is
				// already connected.
				if(_login == null || _tryingToRelogin || _reloginRunning || LoggedIn)
					return;
				_reloginRunning = true;
			}

			try
			{
				_reloginDelayCalculator.ResetReloginDelayLimits();

				// Retries until a DoLogin call succeeds. Each delay is drawn before the limits are
				// raised, so the first attempt waits 2000 to 9999 ms.
				do
				{
					DoLogin(_login, _reloginDelayCalculator.GetReloginDelay());

					_reloginDelayCalculator.IncrementReloginDelayLimits();

				} while (_loginException!=null);
			}
			finally
			{
				// Cleared even if the loop throws, so a later relogin can start.
				lock(_loginSyncRoot)
					_reloginRunning = false;
			}

			// Callbacks are taken out under the lock but invoked outside it, after the session has
			// logged in again.
			MethodInvoker callback;
			lock(_loginSyncRoot)
			{
				callback = _loginCallback;
				_loginCallback = null;
			}
			if(callback != null)
				callback();
		}

		private void checkState()
		{
			if (_session == null)
				throw new InvalidOperationException(@"SoapLoginModule is not initialized.");
		}

		/// <summary>
		/// Passed to the helper behind _connectionDynamicEvent. It forwards an exception to
		/// ExceptionProcessor with an empty description.
		/// </summary>
		private static void safeInvokeErrorHandler(object source, Exception ex)
		{
			ExceptionProcessor.Instance.ReportException(ex, "");
		}

		/// <summary>
		/// Both setters do nothing before a session is injected, whereas AsyncLogin throws in that
		/// case.
		/// </summary>
		public void SetConnectionSettings(ConnectionSettings settings)
		{
            if (_session != null)
			    _session.SetConnectionSettings(settings);
		}

		public void SetRedirector(string hostname, ushort port)
		{
            if (_session != null)
                _session.SetRedirector(hostname, port);
		}

		/// <summary>
		/// Each call replaces the previous result handler. The attempt starts without delay, and
		/// its outcome arrives through asynchLoginCallbackHandler on another thread.
		/// </summary>
		public void AsyncLogin(ILoginInformation login, EventHandler<SoapLoginEventArgs> loginEventHandler)
		{
			checkState();

			prepareToLogin(login);

			_loginEventHandler = loginEventHandler;

			AsyncLoginDelegate loginDelegate = new AsyncLoginDelegate(DoLogin);
			lock(_loginSyncRoot)
			{
				loginDelegate.BeginInvoke(_login, 0, asynchLoginCallbackHandler, loginDelegate);
			}
		}

		public void StartAsynchRelogin()
		{
			Log.Info("starting asynchronous relogin");
			checkState();
			// This check only skips work while an attempt runs; startRelogin repeats its own
			// checks under the lock.
			if(!_tryingToRelogin)
				new AsyncReloginDelegate(startRelogin).BeginInvoke(null,null);
		}

		/// <summary>
		/// When already connected, the callback runs at once on the calling thread. Otherwise it is
		/// queued to run once after the next successful login or relogin.
		/// </summary>
		public void RegisterForLoginNotification(MethodInvoker userLoggedInCallback)
		{
			if(LoggedIn)
			{
				userLoggedInCallback();
				return;
			}

			lock(_loginSyncRoot)
				_loginCallback += userLoggedInCallback;
		}
		/// <summary>
		/// Subscribers only receive changes raised after they subscribe. The first of these is an
		/// Initial value if no status was raised before.
		/// </summary>
		public event EventHandler<ConnectionDynamicEventArgs> ConnectionDynamicEvent
		{
			add
			{
				_connectionDynamicEvent += value;
			}
			remove
			{
				_connectionDynamicEvent -= value;
			}
		}

		//Connection management
		#region Connection management
		private Nullable<bool> _lastConnectionStatus = null;
		#endregion
	}
}
