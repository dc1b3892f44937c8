using System;
using System.Threading;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.News.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.News.Service.CacheContract;
using QUAREVIA.News.Utility;

namespace QUAREVIA.News.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// The news client's session: it takes the news service's facade from the components a
    /// component manager has started (through the <see cref="DependencyInjector"/>), logs in on a
    /// worker thread and reports the outcome as a connection status change.
    /// </summary>
    internal sealed class LoginManager : ILoginManager, IConsumer<IServiceFacade>
    {
        private readonly object _syncRoot = new object();
        private IServiceFacade _serviceFacade;
        private IServiceFacade _sessionFacade;

        private event EventHandler<ConnectionStatusChangedEventArgs> _connectionStatusChanged;

        /// <summary>
        /// The facade while a session is active; null otherwise.
        /// </summary>
        public IServiceFacade ServiceFacade
        {
            get
            {
                lock (_syncRoot)
                {
                    return _sessionFacade;
                }
            }
        }

        /// <summary>
        /// Whether a session is active.
        /// </summary>
        public bool IsSessionActive
        {
            get { return ServiceFacade != null; }
        }

        /// <summary>
        /// Registers for the news service's facade; when it is already running it is taken at once.
        /// </summary>
        public void Start()
        {
            DependencyInjector.AddConsumer<IServiceFacade>(this);
        }

        /// <summary>
        /// Unregisters and lets the facade go.
        /// </summary>
        public void Stop()
        {
            DependencyInjector.RemoveConsumer<IServiceFacade>(this);
            lock (_syncRoot)
            {
                _serviceFacade = null;
            }
        }

        /// <summary>
        /// Takes the news service's facade.
        /// </summary>
        public void InjectComponent(IServiceFacade component)
        {
            lock (_syncRoot)
            {
                _serviceFacade = component;
            }
        }

        /// <summary>
        /// Logs in on a worker thread.
        /// </summary>
        /// <exception cref="InvalidOperationException">No news service facade is running.</exception>
        public void Login(string userName, string password, string enablements)
        {
            IServiceFacade serviceFacade;
            lock (_syncRoot)
            {
                serviceFacade = _serviceFacade;
            }

            if (serviceFacade == null)
            {
                throw new InvalidOperationException("No news service is running; the component manager must start it before the login.");
            }

            Log.Info("[{0}]: Login of {1}", GetType().Name, userName);
            ThreadPool.QueueUserWorkItem(state => login(serviceFacade, userName, password, enablements));
        }

        /// <summary>
        /// Ends the session; does nothing when none is active.
        /// </summary>
        public void Logout()
        {
            IServiceFacade sessionFacade;
            lock (_syncRoot)
            {
                sessionFacade = _sessionFacade;
                _sessionFacade = null;
            }

            if (sessionFacade != null)
            {
                Log.Info("[{0}]: Logout", GetType().Name);
                sessionFacade.Logout();
            }
        }

        /// <summary>
        /// Adds a handler of connection status changes.
        /// </summary>
        public void SubscribeToConnectionStatusChangedEvent(EventHandler<ConnectionStatusChangedEventArgs> handler)
        {
            _connectionStatusChanged += Guard.ArgumentNotNull(handler, "handler");
        }

        /// <summary>
        /// Removes a handler of connection status changes.
        /// </summary>
        public void UnSubscribeToConnectionStatusChangedEvent(EventHandler<ConnectionStatusChangedEventArgs> handler)
        {
            _connectionStatusChanged -= handler;
        }

        private void login(IServiceFacade serviceFacade, string userName, string password, string enablements)
        {
            ConnectionStatus status;
            try
            {
                serviceFacade.Login(userName, password, enablements);
                lock (_syncRoot)
                {
                    _sessionFacade = serviceFacade;
                }

                status = ConnectionStatus.csRestored;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[{0}]: Login of {1} failed", GetType().Name, userName);
                status = ConnectionStatus.csLost;
            }

            Log.Info("[{0}]: Connection status {1}", GetType().Name, status);
            EventsHelper.SafeInvoke(_connectionStatusChanged, this, new ConnectionStatusChangedEventArgs(status));
        }
    }
}
