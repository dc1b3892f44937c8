// Stand-in for the provisioning web service: its users, systems, login sessions and batch tasks,
// read from its data file and kept in memory, and the operations of the service over them.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Metadata.Domain.Provisioning;
using QUAREVIA.Metadata.Service.ProvisioningContract;
using QUAREVIA.Metadata.Service.ProvisioningContract.Login;
using QUAREVIA.Metadata.System.Provisioning.WSContract;

namespace QUAREVIA.ProvisioningService
{
    /// <summary>
    /// Users (<c>user</c>), registered systems (<c>system</c>), the component configuration of each
    /// system type (<c>configuration</c>), the password rules (<c>passwordRequirements</c>) and the
    /// segments configuration (<c>segments</c>) of the data file; login sessions and batch tasks
    /// live while the service runs. Every operation answers with the error code the service gives.
    /// </summary>
    public sealed class ProvisioningData
    {
        private readonly object _syncRoot = new object();
        private readonly Dictionary<string, User> _users = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<int, SystemEntry> _systems = new Dictionary<int, SystemEntry>();
        private readonly Dictionary<SystemTypeCode, string> _configurations = new Dictionary<SystemTypeCode, string>();
        private readonly Dictionary<int, Session> _sessions = new Dictionary<int, Session>();
        private readonly Dictionary<int, BatchTaskEntry> _tasks = new Dictionary<int, BatchTaskEntry>();
        private readonly int _minimumPasswordLength;
        private readonly string _segments;
        private int _nextSystemKey;
        private int _nextSessionKey = 1000;
        private int _nextTaskKey = 5000;

        /// <summary>Reads the data file <paramref name="fileName"/>.</summary>
        public ProvisioningData(string fileName)
        {
            var document = new XmlDocument { XmlResolver = null };
            document.Load(fileName);
            XmlElement root = document.DocumentElement;
            _nextSystemKey = integer(root, "nextSystemKey");

            foreach (XmlElement element in root.GetElementsByTagName("user"))
            {
                var user = new User
                {
                    Key = integer(element, "key"),
                    Name = element.GetAttribute("name"),
                    Password = element.GetAttribute("password"),
                    MaxLogins = integer(element, "maxLogins"),
                    PasswordChangeNeeded = XmlConvert.ToBoolean(element.GetAttribute("passwordChangeNeeded")),
                };
                _users.Add(user.Name, user);
            }

            foreach (XmlElement element in root.GetElementsByTagName("system"))
            {
                var system = new SystemEntry
                {
                    Key = integer(element, "key"),
                    Type = systemType(element.GetAttribute("type")),
                    MachineName = element.GetAttribute("machine"),
                };
                _systems.Add(system.Key, system);
            }

            foreach (XmlElement element in root.GetElementsByTagName("configuration"))
            {
                _configurations.Add(systemType(element.GetAttribute("systemType")), element.InnerText);
            }

            var requirements = (XmlElement)root.GetElementsByTagName("passwordRequirements")[0];
            _minimumPasswordLength = requirements == null ? 0 : integer(requirements, "minimumLength");
            XmlNode segments = root.GetElementsByTagName("segments")[0];
            _segments = segments == null ? null : segments.InnerText;
        }

        /// <summary>
        /// Registers a new system of the given type for a user with valid credentials.
        /// </summary>
        public RegisterSystemResult RegisterSystem(string identity, string password, int systemTypeCode, string machineName)
        {
            lock (_syncRoot)
            {
                if (findUser(identity, password) == null)
                {
                    return new RegisterSystemResult(ProvisioningErrorCode.InvalidUserNameOrPassword);
                }

                var system = new SystemEntry { Key = _nextSystemKey++, Type = (SystemTypeCode)systemTypeCode, MachineName = machineName };
                _systems.Add(system.Key, system);
                return new RegisterSystemResult(system.Key);
            }
        }

        /// <summary>
        /// Opens a login session of the user on a registered system and hands out the configuration
        /// of the system's type. A user at the limit of open sessions is refused with the sessions
        /// listed, unless the login replaces one of them.
        /// </summary>
        public ProvisioningResult Login(string identity, string password, int systemID, string machineName, int loginSessionKeyToReplace)
        {
            lock (_syncRoot)
            {
                User user = findUser(identity, password);
                if (user == null)
                {
                    return refused(ProvisioningErrorCode.InvalidUserNameOrPassword, null);
                }

                SystemEntry system;
                if (!_systems.TryGetValue(systemID, out system))
                {
                    return refused(ProvisioningErrorCode.SystemNotFound, null);
                }

                Session replaced;
                if (loginSessionKeyToReplace != 0 && _sessions.TryGetValue(loginSessionKeyToReplace, out replaced) && replaced.User == user)
                {
                    _sessions.Remove(loginSessionKeyToReplace);
                }

                Session[] open = _sessions.Values.Where(session => session.User == user).ToArray();
                if (open.Length >= user.MaxLogins)
                {
                    return refused(ProvisioningErrorCode.MaxLoginsExceeded, open.Select(session => new LoginSessionDescriptor
                    {
                        LoginSessionKey = session.Key,
                        LoginDateTime = session.Started,
                        MachineName = session.MachineName,
                    }).ToArray());
                }

                string configuration;
                if (!_configurations.TryGetValue(system.Type, out configuration))
                {
                    return refused(ProvisioningErrorCode.ConfigXMLError, null);
                }

                var newSession = new Session
                {
                    Key = _nextSessionKey++,
                    Token = Guid.NewGuid(),
                    User = user,
                    System = system,
                    MachineName = machineName,
                    Started = DateTime.UtcNow,
                };
                _sessions.Add(newSession.Key, newSession);

                var entityKeys = new ProvisioningEntityKeys
                {
                    UserKey = user.Key,
                    SystemKey = system.Key,
                    SystemType = (int)system.Type,
                };
                return new ProvisioningResult(configuration,
                    new AuthenticationResult(newSession.Key, newSession.Token, user.Key, ProvisioningErrorCode.NoError, new string[0]),
                    entityKeys);
            }
        }

        /// <summary>Closes a login session.</summary>
        public ProvisioningErrorCode Logout(int sessionID, Guid sessionToken)
        {
            lock (_syncRoot)
            {
                Session session;
                ProvisioningErrorCode error = findSession(sessionID, sessionToken, out session);
                if (error == ProvisioningErrorCode.NoError)
                {
                    _sessions.Remove(sessionID);
                }
                return error;
            }
        }

        /// <summary>Tells whether the user of a session must change the password.</summary>
        public PasswordChangeNeededResult IsPasswordChangeNeeded(int sessionID, Guid sessionToken)
        {
            lock (_syncRoot)
            {
                Session session;
                ProvisioningErrorCode error = findSession(sessionID, sessionToken, out session);
                return error == ProvisioningErrorCode.NoError
                    ? new PasswordChangeNeededResult(session.User.PasswordChangeNeeded)
                    : new PasswordChangeNeededResult(error);
            }
        }

        /// <summary>
        /// Changes the password of a user with valid credentials; the new one must differ from the
        /// old and meet the minimum length.
        /// </summary>
        public ChangePasswordResult ChangePassword(string userName, string oldPassword, string newPassword)
        {
            lock (_syncRoot)
            {
                User user = findUser(userName, oldPassword);
                if (user == null)
                {
                    return new ChangePasswordResult(ProvisioningErrorCode.InvalidUserNameOrPassword);
                }
                if (newPassword == oldPassword)
                {
                    return new ChangePasswordResult(ProvisioningErrorCode.NewPasswordNotActuallyNew);
                }
                if (newPassword == null || newPassword.Length < _minimumPasswordLength)
                {
                    return new ChangePasswordResult(ProvisioningErrorCode.PasswordRequirementsNotMet)
                    {
                        ErrorMessageArguments = new[] { string.Format(CultureInfo.InvariantCulture, "The minimum password length is {0}.", _minimumPasswordLength) },
                    };
                }

                user.Password = newPassword;
                user.PasswordChangeNeeded = false;
                return new ChangePasswordResult(ProvisioningErrorCode.NoError);
            }
        }

        /// <summary>Starts a batch task of a system under a login session.</summary>
        public StartTaskResult StartTask(int sessionID, Guid sessionToken, int systemKey, int dqEventHistoryKey, int taskType, int? entityKey)
        {
            lock (_syncRoot)
            {
                Session session;
                ProvisioningErrorCode error = findSession(sessionID, sessionToken, out session);
                if (error != ProvisioningErrorCode.NoError)
                {
                    return new StartTaskResult(error, 0);
                }
                if (!_systems.ContainsKey(systemKey))
                {
                    return new StartTaskResult(ProvisioningErrorCode.SystemNotFound, 0);
                }

                var task = new BatchTaskEntry(_nextTaskKey++, systemKey, dqEventHistoryKey, taskType, entityKey);
                _tasks.Add(task.Key, task);
                return new StartTaskResult(ProvisioningErrorCode.NoError, task.Key);
            }
        }

        /// <summary>Records an event of a running batch task.</summary>
        public ProvisioningErrorCode ReportTaskEvent(int sessionID, Guid sessionToken, int taskKey, string description, string statusReport)
        {
            lock (_syncRoot)
            {
                BatchTaskEntry task;
                ProvisioningErrorCode error = findRunningTask(sessionID, sessionToken, taskKey, out task);
                if (error == ProvisioningErrorCode.NoError)
                {
                    task.Events.Add(statusReport == null ? description : description + ": " + statusReport);
                }
                return error;
            }
        }

        /// <summary>Ends a running batch task.</summary>
        public ProvisioningErrorCode EndTask(int sessionID, Guid sessionToken, int taskKey)
        {
            lock (_syncRoot)
            {
                BatchTaskEntry task;
                ProvisioningErrorCode error = findRunningTask(sessionID, sessionToken, taskKey, out task);
                if (error == ProvisioningErrorCode.NoError)
                {
                    task.Ended = true;
                }
                return error;
            }
        }

        /// <summary>Gets the segments configuration of the data file.</summary>
        public SegmentsConfigurationResult GetSegmentsConfiguration()
        {
            return _segments == null
                ? new SegmentsConfigurationResult { ErrorCode = ProvisioningErrorCode.ConfigXMLError }
                : new SegmentsConfigurationResult { SegmentsConfiguration = _segments, ErrorCode = ProvisioningErrorCode.NoError };
        }

        /// <summary>Gets the batch tasks started so far, in the order they started.</summary>
        public BatchTaskEntry[] GetTasks()
        {
            lock (_syncRoot)
            {
                return _tasks.Values.OrderBy(task => task.Key).ToArray();
            }
        }

        /// <summary>Gets whether a login session is open.</summary>
        public bool IsSessionOpen(int sessionID)
        {
            lock (_syncRoot)
            {
                return _sessions.ContainsKey(sessionID);
            }
        }

        private User findUser(string name, string password)
        {
            User user;
            return name != null && _users.TryGetValue(name, out user) && user.Password == password ? user : null;
        }

        private ProvisioningErrorCode findSession(int sessionID, Guid sessionToken, out Session session)
        {
            if (!_sessions.TryGetValue(sessionID, out session))
            {
                return ProvisioningErrorCode.SessionNotFound;
            }
            return session.Token == sessionToken ? ProvisioningErrorCode.NoError : ProvisioningErrorCode.NotAuthorized;
        }

        private ProvisioningErrorCode findRunningTask(int sessionID, Guid sessionToken, int taskKey, out BatchTaskEntry task)
        {
            task = null;
            Session session;
            ProvisioningErrorCode error = findSession(sessionID, sessionToken, out session);
            if (error != ProvisioningErrorCode.NoError)
            {
                return error;
            }
            return _tasks.TryGetValue(taskKey, out task) && !task.Ended ? ProvisioningErrorCode.NoError : ProvisioningErrorCode.TaskNotFound;
        }

        private static ProvisioningResult refused(ProvisioningErrorCode error, LoginSessionDescriptor[] activeLoginSessions)
        {
            return new ProvisioningResult(null,
                new AuthenticationResult(-1, Guid.Empty, -1, error, new string[0], activeLoginSessions));
        }

        private static int integer(XmlElement element, string name)
        {
            return int.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture);
        }

        private static SystemTypeCode systemType(string name)
        {
            return (SystemTypeCode)Enum.Parse(typeof(SystemTypeCode), name);
        }

        private sealed class User
        {
            public int Key;
            public string Name;
            public string Password;
            public int MaxLogins;
            public bool PasswordChangeNeeded;
        }

        private sealed class SystemEntry
        {
            public int Key;
            public SystemTypeCode Type;
            public string MachineName;
        }

        private sealed class Session
        {
            public int Key;
            public Guid Token;
            public User User;
            public SystemEntry System;
            public string MachineName;
            public DateTime Started;
        }
    }
}
