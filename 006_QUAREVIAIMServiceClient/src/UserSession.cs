/*
 * Manages one user's connection to an XMPP server and tracks peer presence. The constructor reads
 * server, domain, port and the optional redirector and resource from instance configuration. Login
 * builds connection options (proxy, then endpoint resolution), opens the session, registers packet
 * handlers and raises ConnectionStatusChanged. Peer status reports from presence packets and chat
 * subjects pass through one de-duplicating path before UserStatusChanged fires. Login, logout,
 * conflict stream errors and abnormal stream closes lock one static object and end in
 * setStateOffline, which tears the session down. SetConnectionSettings and a non-empty resource
 * are needed before Login, and the two consumer components may be injected at any time.
 */
using Coversant.Proxy.Client;
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.Bytestreams;
using Coversant.SoapBox.Core.IQ.Disco;
using Coversant.SoapBox.Core.Message;
using Coversant.SoapBox.Core.Presence;
using Coversant.SoapBox.Core.Stream;
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Authentication;
using ConversantProxyTypes = Coversant.Proxy.Client.ProxyTypes;
using QUAREVIAProxyTypes = QUAREVIA.Framework.Service.ApplicationControllerContract.ProxyTypes;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Exceptions;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.IM.Domain.Data;
using QUAREVIA.IM.Domain.Data.Protocol;
using QUAREVIA.IM.Service.ClientContract;
using QUAREVIA.IM.Service.ClientContract.Events;
using message = QUAREVIA.IM.Domain.Data.Protocol.Message;

namespace QUAREVIA.IM.Service.Client
{
  /// <summary>
  /// Implements the two consumer interfaces so the dependency injector can hand over the message
  /// processor and preferences manager through the InjectComponent overloads.
  /// </summary>
  public class UserSession : IUserSession, IConsumer<IMessageProcessor>, IConsumer<IPreferencesManager>
  {
    private const string SERVER = "Server";
    private const string PORT = "Port";
    private const string DOMAIN = "Domain";
    private const string REDIRECTOR = "Redirector";
    /// <summary>
    /// Fallback used when the Port argument cannot be converted. For example, "abc" makes
    /// Convert.ToInt32 throw, so 2823 is used instead.
    /// </summary>
    private const int DEFAULT_PORT = 2823;
    private const string RESOURCE_PARAM = "Resource";
    /// <summary>
    /// Assigned to a static property of Session in the static constructor, so it applies to every
    /// login in the process, not only this instance's.
    /// </summary>
    private const int SESSION_LOGIN_TIMEOUT_MS = 30000;
    private Session _session;
    private readonly string _server;
    private int _port;
    private readonly string _domain;
    private string _redirector;
    private IMessageProcessor _messageProcessor;
    private IPreferencesManager _preferencesManager;
    /// <summary>
    /// Last known status per peer user id. Together with the next dictionary it lets
    /// onUserStatusChanged suppress repeated reports. Entries are never removed here, so they
    /// survive logout and a later login.
    /// </summary>
    private readonly Dictionary<string, UserStatus> _usersStatuses = new Dictionary<string, UserStatus>();

    /// <summary>
    /// Kept in step with _usersStatuses: both dictionaries gain and update entries for the same key
    /// at the same time.
    /// </summary>
    private readonly Dictionary<string, UserStatusChangeSource> _lastUserStatusChangesSources =
      new Dictionary<string, UserStatusChangeSource>();

    private UserStatus _status;
    /// <summary>
    /// Set when a file message arrives. The next stream-close callback is then ignored once, and
    /// the flag is reset.
    /// </summary>
    private bool _fileReceived;
    private string _resource;
    /// <summary>
    /// Each event helper reports handler exceptions to safeInvokeErrorHandler, so a failing
    /// subscriber is logged and does not propagate.
    /// </summary>
    private EventsHelperT<EventHandler> _userRoleChanged = new EventsHelperT<EventHandler>(safeInvokeErrorHandler);

    private EventsHelperT<EventHandler<UserStatusChangedEventArgs>> _userStatusChanged =
      new EventsHelperT<EventHandler<UserStatusChangedEventArgs>>(safeInvokeErrorHandler);

    private EventsHelperT<EventHandler<ConnectionStatusChangedEventArgs>> _connectionStatusChanged =
      new EventsHelperT<EventHandler<ConnectionStatusChangedEventArgs>>(safeInvokeErrorHandler);

    private readonly User _user = new User();
    /// <summary>
    /// Static, so login, logout and offline transitions are serialized across all UserSession
    /// instances, not just this one.
    /// </summary>
    private static readonly object _loginLocker = new object();
    private ConnectionSettings _connectionSettings;
    /// <summary>
    /// Milliseconds tryResolveHostname waits for DNS before giving up.
    /// </summary>
    private const int DNS_RESOLUTION_TIMEOUT = 500;

    public UserSession(IInstanceConfiguration config)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(config, "config");
      // Registering as a consumer means either InjectComponent overload may run later. The code
      // therefore null-checks _messageProcessor before use.
      DependencyInjector.AddConsumer<IPreferencesManager>(this);
      DependencyInjector.AddConsumer<IMessageProcessor>(this);
      _server = config.Arguments[SERVER];
      _domain = config.Arguments[DOMAIN];
      try
      {
        // Any conversion failure is reported through ExceptionProcessor instead of failing
        // construction, and the default port is used.
        _port = Convert.ToInt32(config.Arguments[PORT]);
      }
      catch (Exception e)
      {
        var msg = string.Format("Wrong port number or port number is absent. Default port number {0} will be used.", DEFAULT_PORT);
        ExceptionProcessor.Instance.ReportException(new Exception(msg, e), string.Empty);
        _port = DEFAULT_PORT;
      }

      // Redirector and Resource are optional keys, while Server and Domain are read without a
      // ContainsKey check.
      if (config.Arguments.ContainsKey(REDIRECTOR))
      {
        _redirector = config.Arguments[REDIRECTOR];
      }
      if (config.Arguments.ContainsKey(RESOURCE_PARAM))
      {
        _resource = config.Arguments[RESOURCE_PARAM];
      }
    }

    static UserSession()
    {
      Session.LoginTimeoutMs = SESSION_LOGIN_TIMEOUT_MS;
      //disable subscription to "Windows Performance Counters" to avoid unexpected app-crashes
      _ = Coversant.SoapBox.Base.PerformanceMonitors.Instance;

      Coversant.SoapBox.Base.SafePerformanceCounter.PerformanceCountersEnabled = false;
    }

    bool IUserSession.IsAuthenticated
    {
      get { return _session != null && _session.IsAuthenticated; }
    }

    User IUserSession.User
    {
      get { return _user; }
    }

    UserRole IUserSession.UserRole
    {
      get
      {
        return _user.Role;
      }
      set
      {
        // The role is sent only on an actual change. sendUserRole swallows failures, including
        // having no session, so setting the role while offline still updates the local value.
        if (_user.Role != value)
        {
          _user.Role = value;
          sendUserRole();
        }
      }
    }

    /// <summary>
    /// Guard used by most public members: it throws unless the session exists, is authenticated and
    /// is connected.
    /// </summary>
    void IUserSession.CheckSession()
    {
      if (!((IUserSession)this).IsSessionValid())
      {
        throw new InvalidOperationException("The session is not in a working state.");
      }
    }

    bool IUserSession.IsSessionValid()
    {
      return _session != null && _session.IsAuthenticated && _session.IsConnected;
    }

    bool IUserSession.IsConnected
    {
      get { return _session != null && _session.IsConnected; }
    }

    public ConnectionOptions ServerInformation
    {
      get
      {
        ((IUserSession)this).CheckSession();
        return _session.ServerInformation;
      }
    }

    public JabberID ClientJID
    {
      get
      {
        ((IUserSession)this).CheckSession();
        return _session.ClientJID;
      }
      set
      {
        ((IUserSession)this).CheckSession();
        _session.ClientJID = value;
      }
    }

    public string Resource
    {
      get
      {
        return _resource;
      }
      set
      {
        _resource = value;
      }
    }

    /// <summary>
    /// Re-sends the current presence and role without changing state. Presence goes out only while
    /// connected, and a role send failure is only logged.
    /// </summary>
    void IUserSession.AnnounceCurrentUserStatus()
    {
      announceUserStatus(_status);
      sendUserRole();
    }

    UserStatus IUserSession.UserStatus
    {
      get
      {
        return _status;
      }
      set
      {
        // The own-user event is raised before presence is sent. onUserStatusChanged always
        // forwards own-user events, because the comparison cache covers peers only.
        if (_status != value)
        {
          _status = value;
          onUserStatusChanged(new UserStatusChangedEventArgs(_user.UserId, _status, UserStatusChangeSource.P2P));
          announceUserStatus(value);
          if (value == UserStatus.Available)
          {
            // Requires an injected preferences manager, since _preferencesManager is used here
            // without a null check.
            _user.DisplayName = _preferencesManager.GetPreferences().DisplayName;
          }
        }
      }
    }

    /// <summary>
    /// Only affects the next getConnectionOptions call; an established session keeps its endpoint.
    /// </summary>
    void IUserSession.SetRedirector(string hostname, ushort port)
    {
      _redirector = hostname;
      _port = port;
    }

    void IUserSession.Login(string userName, string password)
    {
      // Held for the whole login, so onStreamError and onStreamClose from another thread wait
      // until the session and handlers are fully set up.
      lock (_loginLocker)
      {
        // Options are built, and DNS may be resolved, before the credential checks below. A bad
        // call therefore still pays up to two DNS waits.
        ConnectionOptions connectionOptions = getConnectionOptions();

        Log.Info("Login started. UserName: {0}, Server: {1}, Proxy: {2}", userName, (connectionOptions.EndPoint != null) ? connectionOptions.EndPoint.ToString() : connectionOptions.HostName + ":" + connectionOptions.Port.ToString(), connectionOptions.ProxyEndpoint);
        // A second login is rejected while authenticated. A connected but unauthenticated session
        // is simply replaced.
        if (_session != null && _session.IsAuthenticated)
        {
          throw new AuthenticationException("Session already established");
        }
        if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
        {
          throw new AuthenticationException("Incorrect credentials");
        }
        if (string.IsNullOrEmpty(_resource))
        {
          throw new InvalidOperationException("Resource for SoapBox.Session is not defined");
        }
        try
        {
          _session = Session.Login(userName, password, _resource, true, connectionOptions);
          AssemblyPacketScanner.BuildPriorityTrees(typeof(GetRequestsListCommand).Assembly, _session);

          // Set before handlers are added, so the presence handlers can filter out the user's own
          // echoed packets by comparing user names.
          _user.UserId = _session.ClientJID.UserName;
          _session.AddHandler(typeof(AvailableRequest), onAvailableRequest);
          _session.AddHandler(typeof(ChangeDisplayNameRequest), onChangeDisplayNameRequest);
          _session.AddHandler(typeof(UnavailableRequest), onUnavailableRequest);
          _session.AddHandler(typeof(StreamErrorResponse), onStreamError);
          _session.AddHandler(typeof(ChatMessagePacket), onChatMessagePacketReceived);
          _session.StreamCloseEvent += onStreamClose;
          subscribeMessageProcessor();
          if (_preferencesManager != null)
          {
            // Going through the UserStatus setter raises the event and sends presence only if the
            // stored status differs from the preference.
            IMPreferences imPreferences = _preferencesManager.GetPreferences();
            ((IUserSession)this).UserStatus = imPreferences.AvailableStatus ? UserStatus.Available : UserStatus.NotAvailable;
          }
          onConnectionStatusChanged(new ConnectionStatusChangedEventArgs(true, StatusChangeReason.Login));
        }
        catch (Coversant.SoapBox.Base.TimeoutException ex)
        {
          Log.Error(ex, "UserSession: Login timeout.");
          // Reason None cleans up any partly created session without raising
          // ConnectionStatusChanged; the exception is then rethrown to the caller.
          setStateOffline(StatusChangeReason.None);
          throw;
        }
        catch (Exception e)
        {
          Log.Error(e, "UserSession: Failed to login");
          setStateOffline(StatusChangeReason.None);
          throw;
        }
      }
    }

    void IUserSession.SetConnectionSettings(ConnectionSettings settings)
    {
      _connectionSettings = settings;
    }

    void IUserSession.Logout()
    {
      // Raises a disconnected event with reason Logout only when a session exists; otherwise
      // nothing happens.
      lock (_loginLocker)
      {
        setStateOffline(StatusChangeReason.Logout);
      }
    }

    private void announceUserStatus(UserStatus userStatus)
    {
      Log.Debug("User status: {0}", userStatus);
      Packet packet = null;
      // Maps the status to a presence packet. The packet is dropped, not queued, when there is no
      // connected session.
      if (userStatus == UserStatus.NotAvailable)
      {
        packet = new UnavailableRequest();
      }
      else if (userStatus == UserStatus.Available)
      {
        packet = new AvailableRequest();
      }
      if (_session != null && _session.IsConnected)
      {
        _session.SendAndForget(packet);
      }
    }

    private void sendUserRole()
    {
      Log.Debug("Sending user role: {0}", _user.Role);
      try
      {
        // The target is derived from the server's XMPP domain: a domain of "im.local" gives
        // "interceptor.im.local" with an empty resource.
        var interceptorJID = new JabberID("interceptor." + _session.ServerInformation.XMPPDomain, string.Empty);
        _session.SendAndForget(new UpdateUserRoleCommand(_user.Role.ToString(), interceptorJID));
        // The event is raised only when the send did not throw. Any failure, including a null
        // session, lands in the catch and is only logged.
        onUserRoleChanged(new EventArgs());
      }
      catch (Exception e)
      {
        Log.Error(e, "Failed to send role");
      }
    }

    public JabberID GetUserJabberID(string userId)
    {
      ((IUserSession)this).CheckSession();
      // Combines the peer's user id with this session's own resource, not a resource reported by
      // the peer.
      return new JabberID(userId, _session.ServerInformation.XMPPDomain, _resource);
    }

    private void onConnectionStatusChanged(ConnectionStatusChangedEventArgs e)
    {
      Log.Debug("IsConnected: {0}, Reason: {1}", e.IsConnected, e.StatusChangeReason);

      _connectionStatusChanged.SafeInvoke(this, e);
    }

    private void onUserStatusChanged(UserStatusChangedEventArgs e)
    {
      // The own user bypasses de-duplication, so every own status change reaches subscribers.
      if (_user.UserId == e.UserId)
      {
        _userStatusChanged.SafeInvoke(this, e);
        return;
      }
      if (!_usersStatuses.ContainsKey(e.UserId))
      {
        _usersStatuses.Add(e.UserId, e.UserStatus);
        _lastUserStatusChangesSources.Add(e.UserId, e.ChangeSource);
        _userStatusChanged.SafeInvoke(this, e);
      }
      else
      {
        // A known peer raises the event only if status or source changed. Example: bob Available
        // via P2P, then Available via LiveChat raises it; a second Available via LiveChat does
        // not.
        if ((_usersStatuses[e.UserId] != e.UserStatus) ||
          (_lastUserStatusChangesSources[e.UserId] != e.ChangeSource))
        {
          _usersStatuses[e.UserId] = e.UserStatus;
          _lastUserStatusChangesSources[e.UserId] = e.ChangeSource;
          _userStatusChanged.SafeInvoke(this, e);
        }
      }
    }

    private void onUserRoleChanged(EventArgs e)
    {
      _userRoleChanged.SafeInvoke(this, e);
    }

    private void onAvailableRequest(Coversant.SoapBox.Base.Packet p)
    {
      var request = p as AvailableRequest;
      // Presence from the own user id is ignored, so only peers reach the status cache.
      if (request != null && request.From.UserName != _user.UserId)
      {
        onUserStatusChanged(new UserStatusChangedEventArgs(request.From.UserName, UserStatus.Available, UserStatusChangeSource.P2P));
      }
    }

    private void onUnavailableRequest(Coversant.SoapBox.Base.Packet p)
    {
      var request = p as UnavailableRequest;
      if (request != null && request.From.UserName != _user.UserId)
      {
        onUserStatusChanged(new UserStatusChangedEventArgs(request.From.UserName, UserStatus.NotAvailable, UserStatusChangeSource.P2P));
      }
    }

    private void onChangeDisplayNameRequest(Coversant.SoapBox.Base.Packet p)
    {
      var request = p as ChangeDisplayNameRequest;
      if (request != null && request.From.UserName != _user.UserId)
      {
        // A display name change is reported as Available via P2P. For a peer already cached in
        // that state, de-duplication raises no event.
        onUserStatusChanged(new UserStatusChangedEventArgs(request.From.UserName, UserStatus.Available, UserStatusChangeSource.P2P));
      }
    }

    private void onStreamError(Coversant.SoapBox.Base.Packet p)
    {
      lock (_loginLocker)
      {
        var packet = p as StreamErrorResponse;
        // Only a conflict error, meaning the same account logged in elsewhere, forces offline
        // here; other stream errors are ignored by this handler.
        if (packet != null && packet.UnderlyingException is ConflictStreamException)
        {
          setStateOffline(StatusChangeReason.SameUserLoggedIn);
        }
      }
    }

    private void onStreamClose(ConnectionCloseReason reason)
    {
      // Checked and reset outside the lock, so the close that follows a received file is skipped
      // whatever its reason.
      if (_fileReceived)
      {
        _fileReceived = false;
        return;
      }

      lock (_loginLocker)
      {
        // A Normal close is left alone. Any other reason tears down the session and reports
        // NetworkProblems.
        if (reason != ConnectionCloseReason.Normal)
        {
          setStateOffline(StatusChangeReason.NetworkProblems);
        }
      }
    }

    private void onChatMessagePacketReceived(Packet receivedPacket)
    {
      var chatMessage = receivedPacket as ChatMessagePacket;

      // Peers can also report status through chat subjects. Only the two peer-status subject
      // constants are handled, and they are tagged LiveChat so they differ from P2P presence in
      // the cache.
      if (chatMessage != null && chatMessage.SubjectsByCulture.Count > 0)
      {
        var currentSubject = chatMessage.Subject;
        if (currentSubject == message.PEER_AVAILABLE_STATUS ||
            currentSubject == message.PEER_UNAVAILABLE_STATUS)
        {
          var peerStatusChange = new UserStatusChangedEventArgs(
            chatMessage.From.UserName,
            currentSubject == message.PEER_AVAILABLE_STATUS
                ? UserStatus.Available
                : UserStatus.NotAvailable,
            UserStatusChangeSource.LiveChat);

          onUserStatusChanged(peerStatusChange);
        }
      }
    }

    private void fileMessageReceived(object sender, MessageEventArgs e)
    {
      // Any non-null event args mark the next stream close to be ignored by onStreamClose.
      if (e != null)
        _fileReceived = true;
    }

    private void setStateOffline(StatusChangeReason reason)
    {
      Log.Info("Reason: {0}", reason);
      // With no session this does nothing, so no ConnectionStatusChanged event is raised.
      if (_session != null)
     {
        unsubscribeMessageProcessor();
        
        // Each teardown step has its own empty catch, so one failing step cannot stop the later
        // ones or the final nulling of _session.
        try
        {
          _session.RemoveHandler(typeof(AvailableRequest), onAvailableRequest);
        }
        catch
        {
        }
        try
        {
          _session.RemoveHandler(typeof(ChangeDisplayNameRequest), onChangeDisplayNameRequest);
        }
        catch
        {
        }
        try
        {
          _session.RemoveHandler(typeof(UnavailableRequest), onUnavailableRequest);
        }
        catch
        {
        }
        try
        {
          _session.RemoveHandler(typeof(StreamErrorResponse), onStreamError);
        }
        catch
        {
        }
        try
        {
          _session.RemoveHandler(typeof(ChatMessagePacket), onChatMessagePacketReceived);
        }
        catch
        {
        }
        try
        {
          _session.CloseStream();
        }
        catch
        {
        }
        try
        {
          _session.StreamCloseEvent -= onStreamClose;
        }
        catch
        {
        }
        try
        {
          _session.Dispose();
        }
        catch
        {
        }
        _session = null;
        if (_messageProcessor != null)
        {
          // Pending outgoing file streams are cancelled with the same reason that is reported to
          // subscribers.
          _messageProcessor.CancelAllSendFileStreams(reason);
        }
        // Reason None is used by a failed login, which rethrows its own exception instead of
        // announcing a disconnect.
        if (reason != StatusChangeReason.None)
        {
          onConnectionStatusChanged(new ConnectionStatusChangedEventArgs(false, reason));
        }
      }
    }

    private void subscribeMessageProcessor()
    {
      // Called both from InjectComponent and from Login, so the subscription is made whichever
      // happens last.
      if (_messageProcessor != null)
      {
        _messageProcessor.SubscribeToMessageReceived(typeof(FileMessage), fileMessageReceived);
      }
    }

    private void unsubscribeMessageProcessor()
    {
      if (_messageProcessor != null)
      {
        _messageProcessor.UnsubscribeFromMessageReceived(typeof(FileMessage), fileMessageReceived);
      }
    }

    private static void safeInvokeErrorHandler(object source, Exception ex)
    {
      ExceptionProcessor.Instance.ReportException(ex, string.Empty);
    }

    private static bool tryResolveHostname(string hostname, out IPAddress ipAddress)
    {
      try
      {
        var ar = Dns.BeginGetHostAddresses(hostname, null, null);
        // The wait is bounded to DNS_RESOLUTION_TIMEOUT. If the lookup is still running it is
        // abandoned with a warning, and false is returned.
        ar.AsyncWaitHandle.WaitOne(DNS_RESOLUTION_TIMEOUT, false);
        if (ar.IsCompleted)
        {
          var ipAddresses = Dns.EndGetHostAddresses(ar);
          if (ipAddresses.Length > 0)
          {
            // Masking with int.MaxValue keeps the index non-negative after TickCount wraps.
            // Example: 3 addresses and a masked tick of 1000 gives 1000 % 3 = 1, the second
            // address.
            ipAddress = ipAddresses[(Environment.TickCount & int.MaxValue) % ipAddresses.Length];
            return true;
          }
        }
        else
        {
          Log.Warn("Timeout while trying to resolve hostname '{0}'.", hostname);
        }
      }
      catch (Exception e)
      {
        Log.Error(e, "Error while trying to resolve hostname '{0}'.", hostname);
      }
      // Reached on timeout, on an empty address list or on an exception; callers then fall back to
      // a hostname or a direct connection.
      ipAddress = null;
      return false;
    }

    private ConnectionOptions getConnectionOptions()
    {
      var retVal = new ConnectionOptions();
      retVal.XMPPDomain = _domain;

      IPAddress proxyIpAddress;
      // Reads _connectionSettings without a null check, so SetConnectionSettings must have been
      // called before Login.
      if (_connectionSettings.ProxyType != QUAREVIAProxyTypes.None)
      {
        if (IPAddress.TryParse(_connectionSettings.ProxyHost, out proxyIpAddress) ||
          tryResolveHostname(_connectionSettings.ProxyHost, out proxyIpAddress))
        {
          retVal.ProxyEndpoint = new IPEndPoint(proxyIpAddress, _connectionSettings.ProxyPort);
          // Only SOCKS5 carries credentials; an HTTP proxy gets just the endpoint and type.
          if (_connectionSettings.ProxyType == QUAREVIAProxyTypes.Http)
          {
            retVal.ProxyType = ConversantProxyTypes.Http;
          }
          else if (_connectionSettings.ProxyType == QUAREVIAProxyTypes.Socks5)
          {
            retVal.ProxyType = ConversantProxyTypes.Socks5;
            retVal.ProxyUserName = _connectionSettings.ProxyUserName;
            retVal.ProxyPassword = _connectionSettings.ProxyPassword;
          }
        }
        else
        {
          // If the proxy host can't be resolved, the options carry no proxy and the session
          // connects directly.
          Log.Error("Error resolving proxy hostname to an IP address. Connection will go directly.");
        }
      }

      IPAddress ipAddress;
      // Endpoint priority: a redirector (IP or resolved name, otherwise its hostname), then the
      // resolved domain, then the Server hostname. The configured server is used only when the
      // domain is empty or unresolved.
      if (!string.IsNullOrEmpty(_redirector))
      {
        if (IPAddress.TryParse(_redirector, out ipAddress) ||
          tryResolveHostname(_redirector, out ipAddress))
        {
          retVal.EndPoint = new IPEndPoint(ipAddress, _port);
        }
        else
        {
          Log.Error("Error resolving redirector hostname to an IP address.");
          retVal.HostName = _redirector;
          retVal.Port = _port;
        }
      }
      else if (!string.IsNullOrEmpty(_domain) && tryResolveHostname(_domain, out ipAddress))
      {
        retVal.EndPoint = new IPEndPoint(ipAddress, _port);
      }
      else
      {
        retVal.HostName = _server;
        retVal.Port = _port;
      }
      return retVal;
    }

    public string Domain
    {
      get
      {
        ((IUserSession)this).CheckSession();
        return _session.Domain;
      }
    }

    /// <summary>
    /// Unlike Send and AddHandler, this and the two bytestream methods below pass _session through
    /// without CheckSession.
    /// </summary>
    public DiscoveryInfoResponse FindFirstCategoryAndType(string category, string type, JabberID rootJID)
    {
      return Discovery.FindFirstCategoryAndType(_session, category, type, rootJID);
    }

    public void StreamPacketAsync(AbstractMessagePacket outgoingPacket)
    {
      DirectConnectBytestreamManager.Instance.StreamPacketAsync(outgoingPacket, _session);
    }

    public void ReceiveBytestream(DirectConnectStreamInitiationRequest req)
    {
      DirectConnectBytestreamManager.Instance.ReceiveBytestream(req, _session);
    }

    public Packet Send(Packet packet)
    {
      ((IUserSession)this).CheckSession();
      return _session.Send(packet);
    }

    public void SendAndForget(Packet p)
    {
      ((IUserSession)this).CheckSession();
      _session.SendAndForget(p);
    }

    public void AddHandler(Type packetType, PacketFactory.PacketReceivedDelegate handler)
    {
      ((IUserSession)this).CheckSession();
      _session.AddHandler(packetType, handler);
    }

    public void RemoveHandler(Type packetType, PacketFactory.PacketReceivedDelegate handler)
    {
      // Removal silently does nothing on an invalid session, whereas AddHandler throws. Cleanup
      // can therefore run after disconnect.
      if (((IUserSession)this).IsSessionValid())
      {
        _session.RemoveHandler(packetType, handler);
      }
    }

    event EventHandler<ConnectionStatusChangedEventArgs> IUserSession.ConnectionStatusChanged
    {
      add { _connectionStatusChanged += value; }
      remove { _connectionStatusChanged -= value; }
    }

    event EventHandler<UserStatusChangedEventArgs> IUserSession.UserStatusChanged
    {
      add { _userStatusChanged += value; }
      remove { _userStatusChanged -= value; }
    }

    event EventHandler IUserSession.UserRoleChanged
    {
      add { _userRoleChanged += value; }
      remove { _userRoleChanged -= value; }
    }

    public void InjectComponent(IMessageProcessor component)
    {
      _messageProcessor = component;
      subscribeMessageProcessor();
    }

    public void InjectComponent(IPreferencesManager component)
    {
      _preferencesManager = component;
      // Keeps the user's display name in sync with later preference changes. The handler is never
      // removed.
      component.PreferencesChanged += (sender, e) => // is sets user display name whenever preferences Display name get changed
      {
        _user.DisplayName = e.Preferences.DisplayName;
      };
    }
  }
}
