/*
 * Carries the client's ROM number and a new session token after a login session is replaced.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class ReplaceLoginSessionResult
    {
        private uint _clientRomNumber;
        private byte[] _sessionInfo;

        public ReplaceLoginSessionResult()
        {
        }

        public ReplaceLoginSessionResult(Guid sessionInfo)
        {
            // Guid.ToByteArray gives 16 bytes, and only this constructor fills the token.
            _sessionInfo = sessionInfo.ToByteArray();
        }

        public uint ClientRomNumber
        {
            get { return _clientRomNumber; }
            set { _clientRomNumber = value; }
        }

        /// <summary>
        /// Get-only, so an instance made with the parameterless constructor returns null here.
        /// </summary>
        public byte[] SessionInfo
        {
            get { return _sessionInfo; }
        }
    }

}
