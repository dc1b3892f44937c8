/*
 * Fakes session handling for tests. It hands out a session key and login token, given at creation
 * or read from the instance configuration. It accepts every login session as valid. It answers
 * open-session queries from the public SystemIdToSessionKeyMap, which tests fill in themselves.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.MessageProcessorContract;

namespace QUAREVIA.Framework.Test.Mocks
{
    [ExcludeFromCodeCoverage]
    public class SessionManagerMockImpl : ISessionManager
    {
        /// <summary>
        /// Tests must add an entry for each id later passed to GetOpenSessionsForSystemId; a
        /// missing key makes that lookup throw KeyNotFoundException.
        /// </summary>
        public readonly IDictionary<int, int> SystemIdToSessionKeyMap = new Dictionary<int, int>();

        private const string ARG_NAME_SESSION_GUID = "SessionGuid";
        private const string ARG_NAME_SESSION_KEY = "SessionKey";
        private int _key;
        private Guid? _token;

        private SessionManagerMockImpl(int loginKey, Guid? loginToken)
        {
            _token = loginToken;
            _key = loginKey;
        }

        public SessionManagerMockImpl(IInstanceConfiguration instanceConfiguration)
        {
            // Guid.Empty is the fallback, so an instance built from configuration always holds a
            // token and never reaches the random-token branch below.
            _token = instanceConfiguration.GetOptionalArgument<Guid>(ARG_NAME_SESSION_GUID, Guid.Empty);
            _key = instanceConfiguration.GetOptionalArgument<int>(ARG_NAME_SESSION_KEY, 0);
        }

        public static SessionManagerMockImpl CreateInstance(int loginKey, Guid? loginToken)
        {
            return new SessionManagerMockImpl(loginKey, loginToken);
        }

        #region ISessionManager Members

        /// <summary>
        /// Reports the session key given at creation, not a separately stored ROM.
        /// </summary>
        public int ClientROM { get { return _key; } }

        public Guid LoginSessionToken
        {
            get
            {
                // A null token, possible only through CreateInstance, yields a new Guid on each
                // read, so two successive reads differ.
                return _token == null ? Guid.NewGuid() : _token.Value;
            }
        }

        public ValidationResult ValidateClientLoginSession(int clientLoginSessionKey, int clientROM, Guid clientLoginSessionToken, bool channelChanged)
        {
            //Can be defined specially if needed
            return ValidationResult.SessionValid;
        }

        public void InvalidateClientLoginSession(int clientLoginSessionKey)
        {
        }

        public IList<int> GetOpenSessionsForSystemId(int clientROM)
        {
            // Returns a one-element array holding the mapped key; as a fixed-size IList it rejects
            // Add and Remove.
            return new int[] { SystemIdToSessionKeyMap[clientROM] };
        }

        #endregion
    }
}
