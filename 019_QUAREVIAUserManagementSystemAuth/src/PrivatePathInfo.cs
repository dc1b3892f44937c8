/*
 * Serializable result listing server paths, the login system's network time and a request status.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]
    public class PrivatePathInfo
    {
        public ServerPath[] ServerAndPathList;

        /// <summary>
        /// The value arrives filled in and is not converted here.
        /// </summary>
        public DateTime LoginSystemTime;     // Network Time

        public RequestStatus Status;
    }
}
