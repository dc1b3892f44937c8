/*
 * Repeats the session record of ClientInfo field for field and adds the client's ROM number and a
 * ClientLoginType. It does not inherit from ClientInfo, so a field added to or changed in one
 * class must be copied to the other by hand. Construction follows the same rules. The
 * parameterless constructor only allocates a 64-byte zeroed password hash. The five-argument
 * constructor parses the version and sets the command flag, next command time, both addresses and
 * the session id bytes. Every property is a plain pass-through with no checks.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class ClientInfoExt
    {
        private AuthorizationResult _status;
        /// <summary>
        /// Extra compared with ClientInfo. No constructor sets it, so it stays 0 until a caller
        /// assigns it.
        /// </summary>
        private uint _clientRomNumber;
        private string _loginName;
        /// <summary>
        /// A 64-byte zeroed default. Any array of any size, or null, can replace it through the
        /// setter.
        /// </summary>
        private byte[] _passwordHash = new byte[64];
        private DateTime _loginTime;
        private DateTime _lastActivityTime;
        private bool _isClientEnabled;
        private bool _noPasswordRequired;
        private string _classOfService;
        private string _locationCode;
        private bool _isPpaEnabled;
        private bool _isAutoInstallEnabled;
        private bool _isAuthenticated;
        private bool _upgradePrompt;
        private byte[] _logonSessionId;
        private uint _lanRomNumber;
        private uint _dataServerRomNumber;
        private uint _loginServerRomNumber;
        private string _dataServerHost;
        private string _loginServerHost;
        private uint _externalIPAddr;
        private uint _internalIPAddr;
        private string _hostName;
        private SoftwareVersion _version;
        private SoftwareVersion _pulledVersion;
        private uint _percentPulled;
        private string _clientOSInfo;
        private uint _scheduledLogoff;
        private bool _commandsExist;
        private DateTime _nextCmdTime;

        /// <summary>
        /// Extra compared with ClientInfo. It stays at the enum's default value unless set.
        /// </summary>
        private ClientLoginType _clientLoginType;

        public ClientInfoExt()
        {
        }

        /// <summary>
        /// Same conversion as the ClientInfo constructor. Server assignments, login name, flags and
        /// ClientRomNumber are not taken here.
        /// </summary>
        public ClientInfoExt(string version, DateTime? nextCmdTime, int externalIPAddr, int internalIPAddr, Guid logonSessionId)
        {
            // Parse runs only for a non-null string. Null leaves Version null.
            _version = (version != null) ? SoftwareVersion.Parse(version) : null;
            _pulledVersion = null;
            // True exactly when a command time was given at construction. The two properties are
            // not linked afterwards.
            _commandsExist = (nextCmdTime != null);
            // DateTime.MinValue stands in when no command is pending, so read NextCmdTime only
            // when CommandsExist is true.
            _nextCmdTime = nextCmdTime ?? DateTime.MinValue;
            // An unchecked int-to-uint cast keeps the bit pattern. For example, -2 becomes
            // 4294967294.
            _externalIPAddr = (uint)externalIPAddr;
            _internalIPAddr = (uint)internalIPAddr;
            // Guid.ToByteArray gives 16 bytes, which round-trip through new Guid(byte[]).
            _logonSessionId = logonSessionId.ToByteArray();
        }

        public AuthorizationResult Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public uint ClientRomNumber
        {
            get { return _clientRomNumber; }
            set { _clientRomNumber = value; }
        }

        public string LoginName
        {
            get { return _loginName; }
            set { _loginName = value; }
        }

        public byte[] PasswordHash
        {
            get { return _passwordHash; }
            // Stores the array reference passed in, with no copy or length check.
            set { _passwordHash = value; }
        }

        public DateTime LoginTime
        {
            get { return _loginTime; }
            set { _loginTime = value; }
        }

        public DateTime LastActivityTime
        {
            get { return _lastActivityTime; }
            set { _lastActivityTime = value; }
        }

        public bool IsClientEnabled
        {
            get { return _isClientEnabled; }
            set { _isClientEnabled = value; }
        }

        public bool NoPasswordRequired
        {
            get { return _noPasswordRequired; }
            set { _noPasswordRequired = value; }
        }

        public string ClassOfService
        {
            get { return _classOfService; }
            set { _classOfService = value; }
        }

        public string LocationCode
        {
            get { return _locationCode; }
            set { _locationCode = value; }
        }

        public bool IsPpaEnabled
        {
            get { return _isPpaEnabled; }
            set { _isPpaEnabled = value; }
        }

        public bool IsAutoInstallEnabled
        {
            get { return _isAutoInstallEnabled; }
            set { _isAutoInstallEnabled = value; }
        }

        public bool IsAuthenticated
        {
            get { return _isAuthenticated; }
            set { _isAuthenticated = value; }
        }

        public bool UpgradePrompt
        {
            get { return _upgradePrompt; }
            set { _upgradePrompt = value; }
        }

        public byte[] LogonSessionId
        {
            get { return _logonSessionId; }
            set { _logonSessionId = value; }
        }

        public uint LanRomNumber
        {
            get { return _lanRomNumber; }
            set { _lanRomNumber = value; }
        }

        public uint DataServerRomNumber
        {
            get { return _dataServerRomNumber; }
            set { _dataServerRomNumber = value; }
        }

        public uint LoginServerRomNumber
        {
            get { return _loginServerRomNumber; }
            set { _loginServerRomNumber = value; }
        }

        public string DataServerHost
        {
            get { return _dataServerHost; }
            set { _dataServerHost = value; }
        }

        public string LoginServerHost
        {
            get { return _loginServerHost; }
            set { _loginServerHost = value; }
        }

        public uint ExternalIPAddr
        {
            get { return _externalIPAddr; }
            set { _externalIPAddr = value; }
        }

        public uint InternalIPAddr
        {
            get { return _internalIPAddr; }
            set { _internalIPAddr = value; }
        }

        public string HostName
        {
            get { return _hostName; }
            set { _hostName = value; }
        }

        /// <summary>
        /// Client software version
        /// </summary>
        public SoftwareVersion Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public SoftwareVersion PulledVersion
        {
            get { return _pulledVersion; }
            set { _pulledVersion = value; }
        }

        public uint PercentPulled
        {
            get { return _percentPulled; }
            // Stored as given, with no check that the value stays within 0 to 100.
            set { _percentPulled = value; }
        }

        public string ClientOSInfo
        {
            get { return _clientOSInfo; }
            set { _clientOSInfo = value; }
        }

        public uint ScheduledLogoff
        {
            get { return _scheduledLogoff; }
            set { _scheduledLogoff = value; }
        }

        /// <summary>
        /// Flag defines if any command has been retrieved for the client 
        /// </summary>
        public bool CommandsExist
        {
            get { return _commandsExist; }
            // Changing this flag does not reset NextCmdTime, and setting NextCmdTime does not
            // raise the flag.
            set { _commandsExist = value; }
        }

        /// <summary>
        /// Next command execution time
        /// </summary>
        public DateTime NextCmdTime
        {
            get { return _nextCmdTime; }
            set { _nextCmdTime = value; }
        }

        public ClientLoginType ClientLoginType
        {
            get { return _clientLoginType; }
            set { _clientLoginType = value; }
        }
    }
}
