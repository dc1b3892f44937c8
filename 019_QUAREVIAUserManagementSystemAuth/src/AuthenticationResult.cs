/*
 * Holds the reply a client gets after authenticating: a balancing preference, a web service
 * address, a session token as raw bytes and the client's ROM number. Every part can be set freely
 * through its property.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class AuthenticationResult
    {
        private BalancingPreference _balancingStatus;
        private string _webServiceAddress;
        private byte[] _sessionInfo;
        private uint _clientRomNumber;

        public AuthenticationResult()
        {
        }

        public AuthenticationResult(Guid sessionInfo)
        {
            // Guid.ToByteArray yields 16 bytes. The parameterless constructor leaves SessionInfo
            // null until a caller sets it.
            _sessionInfo = sessionInfo.ToByteArray();
        }

        public BalancingPreference BalancingStatus
        {
            get { return _balancingStatus; }
            set { _balancingStatus = value; }
        }

        public string WebServiceAddress
        {
            get { return _webServiceAddress; }
            set { _webServiceAddress = value; }
        }

        public byte[] SessionInfo
        {
            get { return _sessionInfo; }
            // Stores the caller's array reference as is, with no length check.
            set { _sessionInfo = value;  }
        }

        public uint ClientRomNumber
        {
            get { return _clientRomNumber; }
            set { _clientRomNumber = value; }
        }
    }

}
